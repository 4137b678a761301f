/*
 * Holds the per-flight state for one object animated by a curve template: the object itself, its
 * starting local position and scale, the distances and scale factors that curve values multiply,
 * elapsed time against duration, a fade window and an optional callback run on completion.
 */
using UnityEngine;
using System;

/// <summary>
/// 使用动画曲线飞行物体信息的类
/// </summary>
public class AnimCurveInfo
{
    public float timeCount;
    public float duration;
    public Action endCallBack;
    public GameObject curveObj;
    public Vector2 startPos;
    public float distanceX;
    public float distanceY;
    public Vector2 startScale;
    public float scaleX;
    public float scaleY;
    public int rotationZ;
    public string name;
    [Range(0f,1f)]
    public float fadeOutTimePercentage;//透明衰减。比如0.1就是在最后10%时间内 透明度降为0.

    public AnimCurveInfo(GameObject obj, float dX, float dY, float sX = 1f, float sY = 1f ,float durationTime = 1.0f)
    {
        name = obj.name;
        curveObj = obj;
        duration = durationTime;
        timeCount = 0;
        endCallBack = null;
        // The start position is read once, here, so the object must already sit at its launch
        // point when the info is built; the implicit conversion to Vector2 drops z.
        startPos = curveObj.transform.localPosition;
        distanceX = dX;
        distanceY = dY;
        // A zero start scale means the scale curves set the whole scale rather than adding to the
        // current one.
        startScale = Vector2.zero;
        scaleX = sX;
        scaleY = sY;
        rotationZ = 0;
    }
}
