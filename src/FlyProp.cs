/*
 * Marks a UI object as a reward to be flown to a counter. It holds the item and optional overrides
 * for flight time, curve and particle. Each Fly overload prepares the item and target scale, then
 * hands the object to FlyPropsManager.current, which runs the animation.
 */
using System;
using System.Linq;
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

public class FlyProp : MonoBehaviour
{
    public SystemAwardItem item;

    public StartPropType startPropType;

    public float customFlyTime = 0;
    public string customCurve = string.Empty;
    public string customParticle = string.Empty;

    public Vector2 targetScale = Vector2.one;

    public Text labelCoinReward;

    void Awake()
    {
        // For start-prop items, a startPropType other than None or Count replaces the item's
        // subType.
        if (item != null && item.type == SysteItemType.StartProp &&
            (startPropType != StartPropType.None && startPropType != StartPropType.Count))
        {
            item.subType = startPropType;
        }
    }

    public virtual void Fly(System.Action flyItemGenerateOver, System.Action flyOver, string particlePath, bool addDelayInfo = true)
    {
        CheckTargetScale();
        FlyPropsManager.current.Fly(this, flyItemGenerateOver, flyOver, particlePath, addDelayInfo);
    }

    public virtual void Fly(System.Action flyItemGenerateOver, System.Action flyOver)
    {
        CheckTargetScale();
        FlyPropsManager.current.Fly(this, flyItemGenerateOver, flyOver);
    }

    void CheckTargetScale()
    {
        // The item is replaced by a new SystemAwardItem built from the old one, so per-coin writes
        // to item.num in FlyPropsManager go to this new instance.
        item = new SystemAwardItem(item);
        // Only these four types get a counter icon from GetFlyTarget. Any other item shrinks to
        // 0.1 by the end of its flight.
        if (item.type != SysteItemType.Diamond && item.type != SysteItemType.Energy &&
            item.type != SysteItemType.UnlimitEnergy && item.type != SysteItemType.Star)
        {
            targetScale = Vector2.one * 0.1f;
        }
    }

    public virtual void Fly()
    {
        item = new SystemAwardItem(item);
        if (item.type != SysteItemType.Diamond && item.type != SysteItemType.Energy &&
            item.type != SysteItemType.UnlimitEnergy && item.type != SysteItemType.Star)
        {
            targetScale = Vector2.one * 0.1f;
        }
        FlyPropsManager.current.Fly(this, null, null);
    }
}
