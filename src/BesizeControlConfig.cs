/// <summary>
/// Range for one Bezier control point: an angle off the start-to-end line and a position along it.
/// </summary>
public class BesizeControlConfig
{
    public float minAngle;
    public float maxAngle;
    public float minPosPercent;
    public float maxPosPercent;

    public BesizeControlConfig(float minAngle, float maxAngle, float minPosPercent, float maxPosPercent)
    {
        this.minAngle = minAngle;
        this.maxAngle = maxAngle;
        this.minPosPercent = minPosPercent;
        this.maxPosPercent = maxPosPercent;
    }
}
