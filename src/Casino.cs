/*
 * A casino panel that creates a fresh CasinoSpine prefab under its content on every Show and
 * destroys it on Hide. A pointer-up on the click target closes it, and Start scales the panel to
 * the screen's aspect ratio.
 */
using UnityEngine;
using Spine.Unity;
using QuabeRex;

public class Casino : ContentUIBase<Casino>
{
    [SerializeField]
    private GameObject _clickTarget;
    private SkeletonGraphic _spine;

    public override void Show()
    {
        base.Show();

        _spine = AssetUtility.InstantiatePrefab("CasinoSpine").GetComponent<SkeletonGraphic>();
        _spine.transform.SetParent(_content.transform);
        _spine.transform.localPosition = Vector3.zero;
        _spine.transform.localScale = Vector3.one;
        _spine.transform.localRotation = Quaternion.identity;
        _spine.AnimationState.SetAnimation(0, _spine.startingAnimation, _spine.startingLoop);
    }

    void Start()
    {
        Hide();
        EventTriggerListener onPointerUp = EventTriggerListener.Get(_clickTarget);
        onPointerUp.onUp += OnPointerUp;

        float screenRatio = (float)Screen.width / (float)Screen.height;
        float standardRatio = 16.0f/9.0f;
        // The factor is the 16:9 ratio over the screen ratio. A 4:3 screen gives 1.778 / 1.333 =
        // 1.333, enlarging the panel, while wider screens shrink it.
        float currentRatio = standardRatio / screenRatio;
        transform.localScale *= currentRatio;
    }

    void OnPointerUp(GameObject unused)
    {
        Hide();
    }

    public override void Hide()
    {
        if (IsShow)
        {
            Destroy(_spine.gameObject);
        }
        base.Hide();
    }
}
