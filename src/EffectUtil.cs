using QuabeRex.Actions;
using UnityEngine;

public static class EffectUtil
{
    /// <summary>
    /// A Bezier move in parent's local space from start to end (world positions). Each control point
    /// lies at a random fraction of the start-to-end vector, turned by a random angle.
    /// </summary>
    public static MTBezierTo CreateBesizeAction(Transform parent, Vector3 start, Vector3 end, float time,
        BesizeControlConfig control1, BesizeControlConfig control2 = null)
    {
        Vector3 localStart = parent.InverseTransformPoint(start);
        Vector3 localEnd = parent.InverseTransformPoint(end);
        MTBezierConfig config = new MTBezierConfig();
        config.ControlPoint1 = ControlPoint(localStart, localEnd, control1);
        config.ControlPoint2 = control2 != null ? ControlPoint(localStart, localEnd, control2) : config.ControlPoint1;
        config.EndPosition = localEnd;
        return new MTBezierTo(time, config);
    }

    private static Vector3 ControlPoint(Vector3 start, Vector3 end, BesizeControlConfig control)
    {
        float percent = Random.Range(control.minPosPercent, control.maxPosPercent);
        float angle = Random.Range(control.minAngle, control.maxAngle);
        return start + Quaternion.Euler(0f, 0f, angle) * ((end - start) * percent);
    }
}
