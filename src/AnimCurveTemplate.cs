/*
 * Animates every AnimCurveInfo queued on it by sampling this template's shared curves at each
 * info's elapsed fraction of its duration. All queued infos share the same curves and targetOffset
 * but keep their own timers and start values. Update advances each timer by the frame time, writes
 * position, scale, rotation and alpha, and drops an info once it finishes or its object is gone.
 */
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// 使用动画曲线飞物体模板的类
/// </summary>
public class AnimCurveTemplate : MonoBehaviour
{
    public AnimationCurve animX;
    public AnimationCurve animY;
    public AnimationCurve animScaleX;
    public AnimationCurve animScaleY;
    public AnimationCurve animRotationZ;
    public Vector2 targetOffset;

    private List<AnimCurveInfo> _curveInfos = new List<AnimCurveInfo>();

    public void AddInfo(AnimCurveInfo info)
    {
        _curveInfos.Add(info);
    }

    void Update()
    {
        // Walking backward lets RemoveAt drop the current entry without skipping the next one.
        for (int i = _curveInfos.Count - 1; i > -1; i--)
        {
            AnimCurveInfo info = _curveInfos[i];
            info.timeCount += Time.deltaTime;
            float timePercentage = info.timeCount / info.duration;
            // On the finishing frame nothing is written, so the object keeps the pose from the
            // last frame below 1. The callback runs before removal.
            if (timePercentage >= 1)
            {
                if (info.endCallBack != null)
                    info.endCallBack();
                _curveInfos.RemoveAt(i);
            }
            else if (info.curveObj == null)
            {
                if (Singleton<GameManager>.Instance.IsCheat)
                {
                    MTDebug.LogError("talk to morgan:" + info.name);
                }
                _curveInfos.RemoveAt(i);
            }
            else
            {
                var pos = info.curveObj.transform.localPosition;
                var scale = info.curveObj.transform.localScale;
                // A curve with no keys leaves that component at its current value.
                if (animX.length > 0)
                {
                    // For example, with startPos.x 100, distanceX 200, targetOffset.x 0 and a
                    // curve value of 0.5, x becomes 200.
                    pos.x = info.startPos.x + (float)animX.Evaluate(timePercentage) * (info.distanceX + targetOffset.x);
                }
                if (animY.length > 0)
                {
                    pos.y = info.startPos.y + (float)animY.Evaluate(timePercentage) * (info.distanceY + targetOffset.y);
                }
                if (animScaleX.length > 0)
                {
                    scale.x = info.startScale.x + (float)animScaleX.Evaluate(timePercentage) * info.scaleX;
                }
                if (animScaleY.length > 0)
                {
                    scale.y = info.startScale.y + (float)animScaleY.Evaluate(timePercentage) * info.scaleY;
                }
                if (animRotationZ.length > 0)
                {
                    var rot = info.curveObj.transform.localRotation.eulerAngles;
                    // Z is the curve value times info.rotationZ, which the constructor sets to 0,
                    // so Z stays at 0 unless the caller sets rotationZ.
                    info.curveObj.transform.localRotation = Quaternion.Euler(rot.x, rot.y, (float)animRotationZ.Evaluate(timePercentage) * info.rotationZ);
                }

                info.curveObj.transform.localPosition = pos;
                info.curveObj.transform.localScale = scale;
                // For example, with fadeOutTimePercentage 0.1 at t = 0.95, alpha is 0.05 / 0.1 =
                // 0.5.
                if (info.fadeOutTimePercentage > 0f && (1f - timePercentage) < info.fadeOutTimePercentage)
                {
                    info.curveObj.SetAlpha((1f - timePercentage) / info.fadeOutTimePercentage);
                }
            }
        }
    }
}
