/*
 * Animates reward icons flying to the matching counter on the UI. The manager is created on first
 * access under the UI effect holder. Each flight clones the prop into a holder (jump-out props
 * bring their own), adds an optional particle, and loads a CurveTemplate that moves it to the
 * counter icon or a fallback corner target. The matching counter increment is queued to land when
 * the flight ends. Diamonds are split into several coins launched by a coroutine, and LateUpdate
 * scales flying props and drops curves that have stopped.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

public class FlyPropsManager : MonoBehaviour
{
    const int MAX_FLY_COUNT = 20;

    private static FlyPropsManager _current;
    private GameObject _prototype;
    private Transform _commonFlyTarget;

    private LinkedList<CurveInfo> _curves = new LinkedList<CurveInfo>();

    private float flyTime = 0.95f;

    public static FlyPropsManager current
    {
        get
        {
            // Lazily builds the holder object, adds this component (its Awake runs during
            // AddComponent), and adds a fallback target at the holder's origin.
            if (_current == null)
            {
                GameObject go = new GameObject("flyPropsHolder");
                RectTransform holder = go.AddComponent<RectTransform>();
                Singleton<UIManager>.Instance.AddToHolder(UIHolderType.Effect, holder, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                _current = go.AddComponent<FlyPropsManager>();
                GameObject go2 = new GameObject("commonFlyTarget");
                RectTransform commonFlyTarget = go2.AddComponent<RectTransform>();
                commonFlyTarget.SetParent(holder);
                commonFlyTarget.localPosition = Vector3.zero;
                commonFlyTarget.anchoredPosition = Vector2.zero;
                commonFlyTarget.localScale = Vector3.one;
                commonFlyTarget.localRotation = Quaternion.identity;
                _current._commonFlyTarget = commonFlyTarget;
            }
            return _current;
        }
    }

    void Awake()
    {
        // Builds an inactive template object carrying an Image and a FlyProp under the manager.
        _prototype = new GameObject("prototype");
        _prototype.AddComponent<RectTransform>();
        _prototype.AddComponent<Image>();
        _prototype.AddComponent<FlyProp>();
        _prototype.transform.SetParent(transform);
        _prototype.gameObject.SetActive(false);
    }

    public void Fly(FlyProp prop, System.Action flyItemGenerateOver, System.Action flyOver, string particlePath = "", bool addDelayInfo = true)
    {
        // Diamonds take the coin-splitting path; every other type flies once with the given
        // options.
        if (prop.item.type != SysteItemType.Diamond)
        {
            FlyInner(prop, addDelayInfo, true, flyItemGenerateOver, flyOver, particlePath);
        }
        else
        {
            StartCoroutine(FlyDiamond(prop, flyItemGenerateOver, flyOver));
        }
    }

    System.Collections.IEnumerator FlyDiamond(FlyProp prop, System.Action flyItemGenerateOver, System.Action flyOver)
    {
        // Four coins per decimal digit, rounded up. For example, num 50 gives ceil(1.699) = 2, so
        // 8 coins of 6 each. The last coin is 6 + 50 % 8 = 8, for a total of 7 × 6 + 8 = 50. Num 1
        // gives log 0, so 1 coin.
        int goldNum = Mathf.CeilToInt(Mathf.Log10((float)prop.item.num)) * 4;
        if (goldNum <= 0) goldNum = 1;
        int coinValue = prop.item.num / goldNum;
        int lastCoinValue = coinValue;
        if (goldNum != 0) lastCoinValue += prop.item.num % goldNum;

        if (goldNum == 0)
        {
            coinValue = 0;
            lastCoinValue = 0;
            goldNum = 1;
        }

        CurveTemplate curve = GetFlyCurve(prop);
        // Duration precedence is prop.customFlyTime, then the curve's own duration, then flyTime
        // (0.95 s).
        float duration = (prop.customFlyTime > 0f) ? prop.customFlyTime : ((curve.info.duration > 0f) ? curve.info.duration : flyTime);
        float gapTime = 0.1f;
        for (int i = 0; i < goldNum; i++)
        {
            // Every coin's counter increment is queued before any coin flies, each timed to its
            // own arrival at duration + i × 0.1 s. FlyInner is later called with addDelayInfo
            // false so GetFlyTarget does not queue them again.
            UserInfo.Current.goldPropertyView.AddDelayInfo(duration + i * gapTime, (i == goldNum - 1) ? lastCoinValue : coinValue, false);
        }

        float passedTime = 0f;
        int remainReward = prop.item.num;
        for (int i = 0; i < goldNum; i++)
        {
            int curFlyValue = (i == goldNum - 1) ? lastCoinValue : coinValue;
            remainReward -= curFlyValue;
            // The label counts down as coins leave: for 50 it shows 44, 38, 32, 26, 20, 14, 8 and
            // then 0.
            if (prop.labelCoinReward != null) prop.labelCoinReward.text = remainReward.ToString();
            // item.num is overwritten with each coin's value, so after the loop it holds only the
            // last coin's value.
            prop.item.num = curFlyValue;
            // The test passedTime % 0.2 < 0.05 holds at 0 and fails at 0.1, so particles go on
            // roughly every other coin.
            FlyInner(prop, false, (passedTime % 0.2f < gapTime * 0.5f), null, null);
            yield return new WaitForSeconds(gapTime);
            passedTime += gapTime;
        }
        // flyItemGenerateOver runs once all coins are launched, and flyOver runs one flight
        // duration after that.
        if (flyItemGenerateOver != null) flyItemGenerateOver();
        yield return new WaitForSeconds(duration);
        if (flyOver != null) flyOver();
    }

    private void FlyInner(FlyProp prop, bool addDelayInfo, bool createParticle, System.Action flyItemGenerateOver = null, System.Action flyOver = null, string particlePath = "")
    {
        // A FlyPropJumpOut is already a clone sitting in its own holder, so it is flown directly.
        // In that branch flyItemGenerateOver is not invoked.
        bool hasHolder = true;
        if (prop is FlyPropJumpOut) hasHolder = false;
        FlyProp tmpProp = prop;
        Transform TransForOriginal = prop.transform;
        Transform TransForHoler = null;
        Transform TransForProp = null;
        if (hasHolder)
        {
            TransForHoler = new GameObject("propHolder").transform;
            TransForHoler.SetParent(transform, true);
            TransForHoler.localScale = Vector3.one;
            TransForHoler.localPosition = Vector3.zero;
            TransForHoler.localRotation = Quaternion.identity;

            tmpProp = GameObject.Instantiate(prop) as FlyProp;
            TransForProp = tmpProp.transform;
            tmpProp.gameObject.SetActive(true);
            TransForProp.SetParent(TransForOriginal.parent);
            TransForProp.position = TransForOriginal.position;
            TransForProp.localPosition = TransForOriginal.localPosition;
            TransForProp.localScale = TransForOriginal.localScale;
            TransForProp.localRotation = TransForOriginal.localRotation;
            // Same cloning as in FlyPropJumpOut.Fly: the clone keeps its screen pose, then the
            // holder takes its position. The clone sits at the holder's origin so the curve moves
            // it in holder space.
            TransForProp.SetParent(TransForHoler, true);

            TransForHoler.localPosition = TransForProp.localPosition;
            TransForProp.localPosition = Vector3.zero;
            if (flyItemGenerateOver != null) flyItemGenerateOver();
        }
        else
        {
            TransForHoler = prop.transform.parent;
            TransForProp = tmpProp.transform;
            tmpProp.gameObject.SetActive(true);
        }
        GameObject particle = null;
        if (createParticle)
        {
            // Particle path precedence is the particlePath argument, then prop.customParticle,
            // then this default.
            string particlePathStr = "Effects/Particle/Gold/Star_flying_y";
            if (!string.IsNullOrEmpty(particlePath)) particlePathStr = particlePath;
            else if (!string.IsNullOrEmpty(prop.customParticle)) particlePathStr = prop.customParticle;
            particle = AssetUtility.InstantiatePrefab(particlePathStr, true, true, true);
            particle.transform.SetParent(TransForProp, false);
            particle.transform.localPosition = Vector3.zero;
            EffectController.TrailRendererBugFix(particle);
        }

        CurveTemplate curve = GetFlyCurve(prop);
        float time = (prop.customFlyTime > 0f) ? prop.customFlyTime : ((curve.info.duration > 0f) ? curve.info.duration : flyTime);

        Transform goFlyTarget = GetFlyTarget(prop, time, addDelayInfo);
        if (goFlyTarget == null)
        {
            // Without a counter icon, the prop flies to the bottom-right screen corner, projected
            // by the main camera at the holder's depth.
            Vector3 screenPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, TransForHoler.position.z));
            _commonFlyTarget.position = screenPos;
            goFlyTarget = _commonFlyTarget;
        }
        float distX = TransForHoler.InverseTransformPoint(goFlyTarget.position).x;
        // 这个if 是为了防止数字文本上下跳
        if (Mathf.Abs(distX) < 200)
        {
            // The holder is tilted by -30° and the prop counter-rotated by 30°, so the prop stays
            // upright while its path in holder space is tilted.
            TransForHoler.localEulerAngles = new Vector3(0f, 0f, -30f);
            TransForProp.localEulerAngles = new Vector3(0f, 0f, 30f);
        }

        curve.info.autoDestroy = true;
        // The distances are measured after the tilt, in the holder's rotated frame, so the curve
        // still ends on the target.
        curve.info.distanceX = TransForHoler.InverseTransformPoint(goFlyTarget.position).x;
        curve.info.distanceY = TransForHoler.InverseTransformPoint(goFlyTarget.position).y;
        curve.info.autoDestroy = true;
        curve.info.duration = time;
        curve.target = TransForProp;
        curve.isExecute = true;
        // On arrival, the particle and clone go back through PoolDestroy, the holder is destroyed
        // and flyOver runs.
        curve.endCallBack = () =>
        {
            GameObject holder = curve.target.parent.gameObject;
            if (particle != null)
            {
                AssetUtility.PoolDestroy(particle, 0f, false);
            }
            AssetUtility.PoolDestroy(curve.target.gameObject, 0f, false);
            Destroy(holder);
            if (flyOver != null) flyOver();
        };

        _curves.AddLast(new CurveInfo(curve, prop));
    }

    void LateUpdate()
    {
        if (_curves.Count > 0)
        {
            LinkedListNode<CurveInfo> curveNode = _curves.First;
            while (curveNode != null)
            {
                // Finished or missing curves are unlinked. The successor is taken before Remove so
                // the walk continues.
                if (curveNode.Value.curve == null || (!curveNode.Value.curve.isExecute))
                {
                    LinkedListNode<CurveInfo> toRemove = curveNode;
                    curveNode = curveNode.Next;
                    _curves.Remove(toRemove);
                    continue;
                }
                Transform target = curveNode.Value.curve.target;
                // Each frame adds (targetScale − original scale) × Progress() to the current
                // scale. targetScale is read from the source prop, not the clone.
                target.localScale = target.localScale + new Vector3((curveNode.Value.prop.targetScale.x - curveNode.Value.curve.GetOriginalScale().x) * curveNode.Value.curve.Progress(), (curveNode.Value.prop.targetScale.y - curveNode.Value.curve.GetOriginalScale().y) * curveNode.Value.curve.Progress(), 0f);
                curveNode = curveNode.Next;
            }
        }
    }

    /// <summary>
    /// Pairs a running curve with the prop whose targetScale LateUpdate reads.
    /// </summary>
    private struct CurveInfo
    {
        public CurveTemplate curve;
        public FlyProp prop;

        public CurveInfo(CurveTemplate curve, FlyProp prop)
        {
            this.curve = curve;
            this.prop = prop;
        }
    }

    private Transform GetFlyTarget(FlyProp prop, float flyTime, bool addDelayInfo)
    {
        // For the four counter types, the counter's increment is queued for the arrival time when
        // addDelayInfo is set, and its icon becomes the target. Energy goes in the first
        // EnergyStruct slot and unlimited energy in the second. Other types return null and use
        // the corner target.
        switch (prop.item.type)
        {
            case SysteItemType.Diamond:
                if (addDelayInfo) UserInfo.Current.goldPropertyView.AddDelayInfo(flyTime, prop.item.num, false);
                return UserInfo.Current.goldPropertyView.icon;
            case SysteItemType.Energy:
                if (addDelayInfo) UserInfo.Current.energyPropertyView.AddDelayInfo(flyTime, new EnergyStruct(prop.item.num, 0), false);
                return UserInfo.Current.energyPropertyView.icon;
            case SysteItemType.UnlimitEnergy:
                if (addDelayInfo) UserInfo.Current.energyPropertyView.AddDelayInfo(flyTime, new EnergyStruct(0, prop.item.num), false);
                return UserInfo.Current.energyPropertyView.icon;
            case SysteItemType.Star:
                if (addDelayInfo) UserInfo.Current.starPropertyView.AddDelayInfo(flyTime, prop.item.num, false);
                return UserInfo.Current.starPropertyView.icon;
        }
        return null;
    }

    private CurveTemplate GetFlyCurve(FlyProp prop)
    {
        // A custom curve is used if it loads. Otherwise the item type picks the template, with
        // PropFly2 for types not listed.
        if (!string.IsNullOrEmpty(prop.customCurve))
        {
            CurveTemplate curve = AssetUtility.CreateCurveTemplate(prop.customCurve);
            if (curve != null) return curve;
        }
        switch (prop.item.type)
        {
            case SysteItemType.Diamond:
                return AssetUtility.CreateCurveTemplate("PropFlyGold");
            case SysteItemType.Energy:
                return AssetUtility.CreateCurveTemplate("PropFly1");
            case SysteItemType.UnlimitEnergy:
                return AssetUtility.CreateCurveTemplate("PropFly1");
            case SysteItemType.Star:
                return AssetUtility.CreateCurveTemplate("PropFly1");
        }
        return AssetUtility.CreateCurveTemplate("PropFly2");
    }
}
