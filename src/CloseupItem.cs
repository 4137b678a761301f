using System.Collections.Generic;

/// <summary>
/// A close-up shot: the map objects shown (objectId) with their animations, the next close-up and
/// the cutscene to play.
/// </summary>
public class CloseupItem
{
    public string id;
    public List<string> objectId = new List<string>();
    public List<string> anim = new List<string>();
    public string next;
    public string cutsceneName;

    public CloseupItem(string id)
    {
        this.id = id;
    }

    public override string ToString()
    {
        return string.Format("[CloseupItem] id = {0}, objectId = {1}, anim = {2}, next = {3}, cutsceneName = {4}",
            id, string.Join(",", objectId), string.Join(",", anim), next, cutsceneName);
    }
}
