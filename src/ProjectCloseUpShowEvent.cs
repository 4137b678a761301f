/*
 * An event that shows the close-up matching the public id field.
 */
using UnityEngine;

public class ProjectCloseUpShowEvent : ProjectBaseEvent {
    public string id;
    public override void Execute() {
        Closeup.Current.ShowById(id);
    }
}
