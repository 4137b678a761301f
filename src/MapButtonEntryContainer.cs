/*
 * Keeps the ordered list of button entries, stacks them top-down by height, and decides whether
 * they show at all. Visibility needs the HopEnvController status to be Normal with no UIBoxOverlay
 * box; when that flips, every listed entry is shown or hidden together. Entries call back into
 * OnItemShow, OnItemSlideOut and OnItemHide, and the container answers with Y slots and staggered
 * delays so several entries move one after another. Separately, Update scales the whole column
 * down while more than four entries are listed on a wide screen.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex;

public class MapButtonEntryContainer : MonoBehaviour {
    public bool debug = true;
    public float poxXInScreen;

    public float posXOutScreen = -350;
    public AnimationCurve inCurveAction;
    public AnimationCurve outCurveAction;
    public AnimationCurve upCurveAction;

    /// <summary>
    /// List order is stacking order, top first; hidden but pinned entries stay in it.
    /// </summary>
    LinkedList<MapButtonEntry> items = new LinkedList<MapButtonEntry>();
    /// <summary>
    /// Seconds between the starts of consecutive slides.
    /// </summary>
    public float gapTime = .07f;
    /// <summary>
    /// Realtime moments until which further hides or shows wait; -1 means none pending.
    /// </summary>
    private float nextHideTime = -1;
    private float nextShowTime = -1;

    #region expand and shrink
    private bool _show;
    private enum State {
        None,
        Expanding,
        Shrinking,
        SmallStay,
        BigStay
    }
    private State _state;
    private const int BIG_STAY_MAX_ITEM_COUNT = 4;

    private float _shrinkOrExpandTime;

    private float _maxScale = 1;
    private float _minScale = 0.8f;
    /// <summary>
    /// Scale changes by 1 per second, so a full change between 0.8 and 1 takes 0.2 s.
    /// </summary>
    private float _scaleChangeSpeed = 1;
    private float _curScale;
    private bool _alwaysBigStay;

    private void Awake() {
        _show = HopEnvController.Current.Status == HopEnvStatus.Normal && !UIBoxOverlay.HasBox();
        EventManager.RegisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
        EventManager.RegisterEvent(UIBoxOverlay.UIBoxOverlayInfoChangedEvent, UpdateView);
        _state = State.BigStay;
        _curScale = _maxScale;
        transform.localScale = new Vector3(_curScale, _curScale, _curScale);
        // Computed once: at 4:3 (1.33) or 3:2 the column never shrinks; at 16:9 (1.78) it can.
        _alwaysBigStay = ((double)Screen.width / (double)Screen.height) <= 1.5f;
    }

    private void OnDestroy() {
        EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
        EventManager.UnregisterEvent(UIBoxOverlay.UIBoxOverlayInfoChangedEvent, UpdateView);
    }
    private void Update() {
        if(_alwaysBigStay) {
            return;
        }
        switch(_state) {
            case State.SmallStay:
                // Four or fewer listed entries go back to full size; more than four shrink.
                if(items.Count <= BIG_STAY_MAX_ITEM_COUNT) {
                    BeginExpand();
                }
                break;
            case State.BigStay:
                if(items.Count > BIG_STAY_MAX_ITEM_COUNT) {
                    BeginShrink();
                }
                break;
            case State.Expanding:
                // An expansion in progress reverses from the current scale as soon as the count
                // rises again.
                if(items.Count > BIG_STAY_MAX_ITEM_COUNT) {
                    BeginShrink();
                } else {
                    _curScale += Time.deltaTime * _scaleChangeSpeed;
                    // The clamp keeps the scale in 0.8..1 whatever the frame time.
                    _curScale = Mathf.Clamp(_curScale, _minScale, _maxScale);
                    transform.localScale = new Vector3(_curScale, _curScale, _curScale);
                    if(_curScale >= _maxScale) {
                        _state = State.BigStay;
                    }
                }
                break;
            case State.Shrinking:
                if(items.Count <= BIG_STAY_MAX_ITEM_COUNT) {
                    BeginExpand();
                } else {
                    _curScale -= Time.deltaTime * _scaleChangeSpeed;
                    _curScale = Mathf.Clamp(_curScale, _minScale, _maxScale);
                    transform.localScale = new Vector3(_curScale, _curScale, _curScale);
                    if(_curScale <= _minScale) {
                        _state = State.SmallStay;
                    }
                }
                break;
        }
    }

    void BeginExpand() {
        if(_state == State.Expanding || _state == State.BigStay) {
            return;
        }
        _state = State.Expanding;
    }

    void BeginShrink() {
        if(_state == State.Shrinking || _state == State.SmallStay) {
            return;
        }
        _state = State.Shrinking;
    }

    public void OnHopEnvStatusChanged(HopEnvStatus status) {
        UpdateView();
    }

    private void UpdateView() {
        bool show = HopEnvController.Current.Status == HopEnvStatus.Normal && !UIBoxOverlay.HasBox();
        // Acts only when visibility changes, so repeated events cause no repeated show or hide.
        if(show != _show) {
            _show = show;
            if(_show) {
                ShowAll();
            } else {
                HideAll();
            }
        }
    }
    #endregion

    public void OnItemShow(MapButtonEntry item) {
        // While hidden, the entry is only queued at the end, without duplicates, for a later
        // ShowAll.
        if(_show) {
            OnItemForceShow(item);
        } else if(!items.Contains(item)) {
            items.AddLast(item);
        }
    }

    /// <summary>
    /// 把item设置为第一个。后续会调用OnItemForceShow并显示
    /// </summary>
    public void SetAsFirstItem(MapButtonEntry item) {
        // Reorders only while the column is hidden; a visible column keeps its order.
        if(_show) {
            return;
        }

        if(!items.Contains(item)) {
            items.AddFirst(item);
        } else {
            items.Remove(item);
            items.AddFirst(item);
        }
        // Hidden entries snap to their new slots, because SetMoveTargetY moves entries in None or
        // Hide at once.
        foreach(MapButtonEntry loop in items) {
            loop.SetMoveTargetY(GetY(loop));
        }
    }
    public void OnItemForceShow(MapButtonEntry item) {
        if(!items.Contains(item)) {
            items.AddLast(item);
        }
        float delay = 0;
        // Each show waits for the previous one plus gapTime; with gapTime 0.07, three shows in one
        // frame get delays 0, 0.07 and 0.14.
        if(Time.realtimeSinceStartup < nextShowTime) {
            delay = nextShowTime - Time.realtimeSinceStartup;
        } else {
            delay = 0;
        }
        nextShowTime = Time.realtimeSinceStartup + delay + gapTime;

        item.SetMoveTargetY(GetY(item));
        item.delayTime = delay;
        // The entry's Update holds SlideIn still for delayTime seconds.
        item.SetState(MapButtonEntry.State.SlideIn);
    }

    /// <summary>
    /// Sums the heights of the entries above, going down: heights 100 and 80 give slots 0, -100 and
    /// -180. An entry not in the list gets the Y below all of them.
    /// </summary>
    public float GetY(MapButtonEntry item) {
        float y = 0;
        foreach(MapButtonEntry loop in items) {
            if(item == loop) {
                return y;
            }
            y -= loop.GetHeigth();
        }
        return y;
    }

    public void OnItemSlideOut(MapButtonEntry item) {
        float delay = 0;
        if(Time.realtimeSinceStartup < nextHideTime) {
            delay = nextHideTime - Time.realtimeSinceStartup;
        } else {
            delay = 0;
        }
        // Same stagger as for shows, tracked separately so hides and shows do not delay each
        // other.
        nextHideTime = Time.realtimeSinceStartup + gapTime + delay;

        item.delayTime = delay;
    }

    public void OnItemHide(MapButtonEntry item) {
        // Pinned entries keep their slot for a later ShowAll.
        if(!item.notRemoveFromList) {
            items.Remove(item);
        }
        foreach(MapButtonEntry loop in items) {
            // Only entries on screen are restacked; SetState ignores the MoveUp for those sliding
            // out.
            if(loop.state != MapButtonEntry.State.Hide && loop.state != MapButtonEntry.State.None) {
                loop.SetMoveTargetY(GetY(loop));
                loop.TryMoveUp();
            }
        }
    }

    public void ShowAll() {
        foreach(MapButtonEntry item in new List<MapButtonEntry>(items)) {
            // Show(true) does not pin entries. An entry still sliding out may be removed from the
            // list during Show(true), so this loop runs over a copy.
            item.Show(true);
        }
    }

    public void HideAll() {
        // Each call passes true, which pins the entry, so OnItemHide removes nothing during this
        // loop and the live list can be iterated.
        foreach(MapButtonEntry item in items) {
            item.Hide(true);
        }
    }

}
