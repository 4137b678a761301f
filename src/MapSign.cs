/*
 * A map environment object that shows the player's name on a Text. The name is hidden while the
 * current skin index is negative, or while a Spine animation whose name lacks "still" is playing.
 * It subscribes to start and complete events of the current skin's SkeletonAnimation and moves
 * those handlers whenever the skin changes. The name changed event refreshes the text.
 */
using UnityEngine.UI;
using QuabeRex;
using Spine.Unity;
using Spine;

public class MapSign : MapEnviromentObject
{
    public Text signText;

    private SkeletonAnimation _currSkeletonAnimation;

	private bool _isAniming;
    /// <summary>
    /// The setter refreshes the name view on every assignment.
    /// </summary>
    public bool IsAniming {
        get {
            return _isAniming;
        } set {
            _isAniming = value;
			UpdateNameView();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        EventManager.RegisterEvent(UserModel.OBJECT_NAME_CHANGED, OnObjectNameChanged);
    }

    public override void SetSkin(int index)
    {
        base.SetSkin(index);

        SkeletonAnimation skeletonAnimation = null;
        if (CurrSkin != null) {
            skeletonAnimation = CurrSkin.GetComponentInChildren<SkeletonAnimation>();
        }
        // Handlers are moved only when the skeleton changes, so repeated SetSkin calls with the
        // same skin never subscribe twice.
        if (_currSkeletonAnimation != skeletonAnimation) {
            
            // Set through the field because UpdateNameView runs at the end of the method anyway.
            _isAniming = false;
            if (_currSkeletonAnimation != null) {
                _currSkeletonAnimation.AnimationState.Complete -= OnAnimComplete;
                _currSkeletonAnimation.AnimationState.Start -= OnAnimStart;
            }

            _currSkeletonAnimation = skeletonAnimation;
            if (_currSkeletonAnimation != null) {
                _currSkeletonAnimation.AnimationState.Complete += OnAnimComplete;
                _currSkeletonAnimation.AnimationState.Start += OnAnimStart;
            }
        } 

        UpdateNameView();
    }

    public void OnAnimStart(TrackEntry trackEntry)
    {
        // Example: an animation named "still_idle" counts as not animating, and "wave" counts as
        // animating.
        IsAniming = !trackEntry.animation.Name.Contains("still");
    }
    public void OnAnimComplete(TrackEntry trackEntry)
    {
        IsAniming = false;
    }

    private void OnObjectNameChanged()
    {
        UpdateNameView();
    }
    public void UpdateNameView()
    {
        // The text is shown only for non-negative skin indexes and when no non-"still" animation
        // is running.
        signText.gameObject.SetActive(CurrentSkinIndex >= 0 && !_isAniming);
        signText.text = MapManager.Current.User.PlayerName;
    }

    protected override void OnDestroy()
    {
        EventManager.UnregisterEvent(UserModel.OBJECT_NAME_CHANGED, OnObjectNameChanged);
    }
}
