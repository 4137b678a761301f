/// <summary>
/// Settings of one CurveTemplate run: distances to travel, duration, delay and path bend.
/// </summary>
[System.Serializable]
public class CurveTemplateInfo
{
    public float distanceX;
    public float distanceY;
    public float distanceZ;
    public float duration = 1f;
    public float delay;
    public int path;
    public float pathRate;
    public float scale = 1f;
    public float scaleX = 1f;
    public float scaleY = 1f;
    public int rotationZ;
    public bool loop;
    // A curve made from its prefab for one run removes itself when it ends or is stopped (callers drop it); one that
    // sits on a lasting object (RewardBoxConfig's box) turns it off.
    public bool autoDestroy = true;

    public void SetInfo(CurveTemplateInfo other)
    {
        distanceX = other.distanceX;
        distanceY = other.distanceY;
        distanceZ = other.distanceZ;
        duration = other.duration;
        delay = other.delay;
        path = other.path;
        pathRate = other.pathRate;
        scale = other.scale;
        scaleX = other.scaleX;
        scaleY = other.scaleY;
        rotationZ = other.rotationZ;
        loop = other.loop;
        autoDestroy = other.autoDestroy;
    }
}
