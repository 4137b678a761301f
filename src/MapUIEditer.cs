/*
 * Editor panel whose back button and the skin customize panel take turns. UpdateView decides what
 * to show from the back button's visibility and the pending skin id, and runs again when a button
 * animation finishes. Hiding the panel waits for the back button's hide animation.
 */
using UnityEngine;
using QuabeRex;

public class MapUIEditer : MapUIBase {
    /// <summary>
    /// Raised with true when the back button is shown and false when it is hidden.
    /// </summary>
    public static string ActiveUpdateEvent = "MapUIEditerActiveUpdate";

    public UIElementEffect backButton;

    protected override void Awake() {
        base.Awake();
        backButton.actionFinishCallback += BackButtonActionFinishCallback;
        EventManager.RegisterEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, UpdateEditerSkin);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        EventManager.UnregisterEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, UpdateEditerSkin);
    }

    public override void Show() {
        base.Show();
        UpdateView();
    }

    public override void Hide(HopEnvStatus status, string cutscene, CutsceneStartType type) {
        // The panel hides only after the back button's own hide time.
        float time = backButton.HideAnim();
        EventManager.ExecuteEvent(ActiveUpdateEvent, false);
        Hide(time, status, cutscene, type);
    }

    private string _currId;
    private SkinCustomizePanelEntry _currEntry;
    /// <summary>
    /// Status to return to after skin editing; Editer means none is recorded.
    /// </summary>
    private HopEnvStatus _backStatus = HopEnvStatus.Editer;

    public void UpdateEditerSkin(string id, SkinCustomizePanelEntry entry) {
        // A non-empty id records the current status as the one to return to; an empty id keeps the
        // earlier record.
        if(!string.IsNullOrEmpty(id)) {
            _backStatus = HopEnvController.Current.Status;
        }
        _currId = id;
        _currEntry = entry;
        // While the button animates, BackButtonActionFinishCallback updates the view instead.
        if(backButton.IsShowAction || backButton.IsHideAction) {
            return;
        }
        UpdateView();
    }

    private void BackButtonActionFinishCallback(bool interrupt) {
        if(!interrupt) {
            if(backButton.IsShowAction || backButton.IsHideAction) {
                UpdateView();
            }
        }
    }

    private void UpdateView() {
        if(!IsActive()) {
            return;
        }

        if(backButton.effectView.gameObject.activeSelf) {
            // Button visible with a skin id pending: hide the button; the id is kept for the next
            // UpdateView.
            if(!string.IsNullOrEmpty(_currId)) {
                backButton.HideAnim();
                EventManager.ExecuteEvent(ActiveUpdateEvent, false);
            } else {
                EventManager.ExecuteEvent("UI_VIEW_SHOW_FINISHED", gameObject.name);
            }
        } else {
            if(string.IsNullOrEmpty(_currId)) {
                // No skin id, but a status other than Editer is recorded: switch to it once and
                // clear the record.
                if(_backStatus != HopEnvStatus.Editer) {
                    HopEnvController.Current.Status = _backStatus;
                    _backStatus = HopEnvStatus.Editer;
                } else {
                    backButton.ShowAnim();
                    EventManager.ExecuteEvent(ActiveUpdateEvent, true);
                }
            } else {
                // Button hidden and a skin id pending: open the skin panel for it.
                SkinCustomizePanel.Current.Show(_currId, true, _currEntry);
            }
        }
    }

    public void OnBackClick() {
        SoundManager.Instance.ButtonOff();
        Hide(HopEnvStatus.Normal, string.Empty, CutsceneStartType.None);
    }
}
