// Stand-in for iTween's visual editor component iTweenEvent (global): keeps its values; the tween draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public const float DefaultTime = 1f;

    public bool playAutomatically = true;

    private readonly Dictionary<string, object> _values = new Dictionary<string, object> { { "time", DefaultTime } };

    public Dictionary<string, object> Values { get { return _values; } }

    public Vector3 TargetPos { get; private set; }

    public bool Reflect { get; private set; }

    public bool IsPlaying { get; private set; }

    public void SetTargetPos(Vector3 targetPos, bool reflect)
    {
        TargetPos = targetPos;
        Reflect = reflect;
    }

    public void Play()
    {
        IsPlaying = true;
    }
}
