using UnityEngine;

/// <summary>
/// Sent with LevelTargetsInstantly: where the collected item started its flight.
/// </summary>
public class TargetModelInstantChangeInfo
{
    public Vector3 position;

    public TargetModelInstantChangeInfo(Vector3 position)
    {
        this.position = position;
    }
}
