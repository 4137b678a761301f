/*
 * Base for map panels, each tied to one HopEnvStatus: a panel turns on when the global status
 * equals its hopEnvStatus and off otherwise. Hiding can run after a delay; finishing it sets the
 * new status, plays the given cutscene and deactivates the object.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Actions;

public class MapUIBase : MonoBehaviour {
    public HopEnvStatus hopEnvStatus;

    public bool IsActive() {
        // A panel with a hide pending counts as inactive even while its object is still on.
        return gameObject.activeSelf && _hideAction == null;
    }

    public virtual void Show() {
        MTActionManager.StopAction(_hideAction);
        _hideAction = null;
    }

    /// <summary>
    /// A panel's close button: back to the Normal status.
    /// </summary>
    public void OnCloseClick() {
        Hide(HopEnvStatus.Normal, string.Empty, CutsceneStartType.None);
    }

    public virtual void Hide(HopEnvStatus status, string cutscene, CutsceneStartType type) {
        Hide(0, status, cutscene, type);
    }

    public virtual void Hide(float delay, HopEnvStatus status, string cutscene, CutsceneStartType type) {
        if(gameObject.activeSelf) {
            // The action is kept so Show can cancel it; an inactive panel finishes at once.
            _hideAction = MTActionManager.RunActions(new MTDelayTime(delay), new MTCallFunc(delegate { HideFinish(status, cutscene, type); }));
        } else {
            HideFinish(status, cutscene, type);
        }
    }

    private void HideFinish(HopEnvStatus status, string cutscene, CutsceneStartType type) {
        HopEnvController.Current.Status = status;
        CutsceneManager.Current.Play(cutscene, type, true);
        gameObject.SetActive(false);
        _hideAction = null;
    }

    private MTActionState _hideAction;

    public virtual void OnHopEnvStatusChanged(HopEnvStatus status) {
        bool active = (status == hopEnvStatus);
        // Compared with IsActive, so a panel that is mid-hide and gets its status back is shown
        // again, and Show cancels its pending hide.
        if(IsActive() == active) {
            return;
        }
        gameObject.SetActive(active);
        if(active) {
            Show();
        }
    }

    protected virtual void Awake() {
        EventManager.RegisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
    }

    protected virtual void OnDestroy() {
        EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
    }
}
