/*
 * Drives one ice-cream car customer through a small state machine. Init seats it on a free wait
 * point, and SetState runs each transition. The shared IcecreamCar singleton records which
 * customer holds which wait point. While waiting, the customer polls the point ahead and moves in
 * once it is empty. DeliverIceCream plays the back-facing delivery clip; when that clip completes
 * the customer enters Gohome, walks to one of two end points, then enters Freeze and is handed
 * back through AddFreezeCustomer. Moves and delays run as queued actions on the game object, so
 * Pause, Resume and Reset act on that queue as well as on the Spine renderer.
 */
using UnityEngine;
using QuabeRex.Actions;
using Spine.Unity;
using Spine;


public class IcecreamCarCustomer : MonoBehaviour {

    /// <summary>
    /// Freeze is both the starting state set in Awake and the final state after Gohome; entering it
    /// clears the clip and hands the customer back to IcecreamCar.
    /// </summary>
    public enum ECustomerState {
        Freeze,
        Wait,
        ChangeWaitPoint,
        Gohome,
    }

    private ECustomerState state;
    /// <summary>
    /// WaitPoint is the point this customer holds in IcecreamCar's bookkeeping; NextWaitPoint is
    /// the one ahead, null when IcecreamCar reports none.
    /// </summary>
    private Transform WaitPoint;
    private Transform NextWaitPoint;

    public float speed = 26;

    private SkeletonAnimation dataAsset;
    private SkeletonAnimation dataBeiAsset;
    private SkeletonAnimation spine;
    [SpaceAttribute]
    public string idleAnim = "dengdai";
    public string deliverAnim = "na";
    public string walkAnim = "zou_1";
    public string walkWithIceAnim = "zou_2";

    void Awake() {
        state = ECustomerState.Freeze;
        // Two Spine renderers, one facing front and one facing back; PlayAnimation later activates
        // one and deactivates the other.
        dataAsset = transform.Find("SpineZheng").GetComponent<SkeletonAnimation>();
        dataBeiAsset = transform.Find("SpineBei").GetComponent<SkeletonAnimation>();
        dataAsset.CheckEnable(false);
        dataBeiAsset.CheckEnable(false);
    }
    void Start() {

        // Only the back renderer plays the delivery clip, and that clip is the only one set not to
        // loop, so this handler fires once per delivery and sends the customer home.
        dataBeiAsset.AnimationState.Complete += (TrackEntry trackEntry) => {
            if (trackEntry.animation.Name == deliverAnim) {
                SetState(ECustomerState.Gohome);
            }
        };
    }
    void Update() {

    }

    //坐到等候点
    public void Init(Transform _WaitPoint) {
        // An occupied point is refused: an error is logged, and the customer keeps its current
        // state and position.
        var customer = IcecreamCar.instance.CheckWaitPointCustomer(_WaitPoint);
        if (customer == null) {
            WaitPoint = _WaitPoint;
            transform.position = WaitPoint.position;
            NextWaitPoint = IcecreamCar.instance.GetNextWaitPoint(WaitPoint);
            IcecreamCar.instance.ComeToWaitPoint(this, WaitPoint);
            SetState(ECustomerState.Wait);

        } else {
            MTDebug.LogError("此处已有顾客在等候" + _WaitPoint.name);
        }
        gameObject.IsRunning();
    }

    public void DeliverIceCream() {
        PlayAnimation(deliverAnim, true, true);
    }



    public ECustomerState GetState() {
        return state;
    }



    //设置状态
    public void SetState(ECustomerState newState) {

        // Re-entering the current state does nothing, so Reset on an already frozen customer only
        // stops its actions.
        if (state == newState) {
            return;
        }
        this.state = newState;

        switch (newState) {
            case ECustomerState.Freeze:
                PlayAnimation(null, false, true);
                IcecreamCar.instance.LeaveWaitPoint(WaitPoint);
                IcecreamCar.instance.AddFreezeCustomer(this);
                break;
            case ECustomerState.Wait:
                // With no point ahead, idle plays on the back renderer and there is no polling;
                // otherwise idle plays on the front renderer and polling for the next point
                // begins.
                NextWaitPoint = IcecreamCar.instance.GetNextWaitPoint(WaitPoint);
                if (NextWaitPoint == null) {
                    PlayAnimation(idleAnim, true, true);
                } else {
                    PlayAnimation(idleAnim, false, true);
                    CheckNextWaitPoint();
                }
                break;
            case ECustomerState.ChangeWaitPoint:
                // The old point is released and the new one claimed before the walk starts. The
                // straight-line distance is passed to MTMoveTo, and on arrival the Wait transition
                // checks for the next point from the new position.
                IcecreamCar.instance.LeaveWaitPoint(WaitPoint);
                IcecreamCar.instance.ComeToWaitPoint(this, NextWaitPoint);
                WaitPoint = NextWaitPoint;
                float subX = Vector3.Distance(NextWaitPoint.position, transform.position);
                gameObject.RunActions(
                    new MTMoveTo(subX, NextWaitPoint.position, true),
                    new MTCallFunc(() => {
                        SetState(ECustomerState.Wait);

                    })
                );
                PlayAnimation(walkAnim, false, true);
                break;
            case ECustomerState.Gohome:
                IcecreamCar.instance.LeaveWaitPoint(WaitPoint);
                // A coin flip picks EndPoint2 instead of EndPoint1, and the same flag picks the
                // back renderer for the second leg. The first leg goes one unit left of the wait
                // point; the second keeps that x and takes the end point's y, e.g. wait (4,2)
                // gives devi (3,2) and target (3, endY).
                bool r = (Random.Range(0, 100) < 50);
                Vector3 devi = WaitPoint.position + new Vector3(-1, 0);
                Vector3 target = IcecreamCar.instance.EndPoint1.position;
                if (r) {
                    target = IcecreamCar.instance.EndPoint2.position;
                }
                target.x = devi.x;
                float subX1 = Vector3.Distance(devi, WaitPoint.position);
                float subX2 = Vector3.Distance(target, devi);
                gameObject.RunActions(
                    new MTCallFunc(() => {
                        PlayAnimation(walkWithIceAnim, false, false);
                    }),
                    new MTMoveTo(subX1, devi, true),
                    new MTCallFunc(() => {
                        PlayAnimation(walkWithIceAnim, r, true);
                    }),
                    new MTMoveTo(subX2, target, true),
                    new MTCallFunc(() => {
                        SetState(ECustomerState.Freeze);
                    })
                );
                // Cleared after the route is queued; the queued lambdas use the captured devi and
                // target, not this field.
                WaitPoint = null;
                break;
            default:
                break;
        }
    }


    //检查下一个等候点的状态，
    private void CheckNextWaitPoint() {
        if (state != ECustomerState.Wait && NextWaitPoint == null) {
            return;
        }
        var customer = IcecreamCar.instance.CheckWaitPointCustomer(NextWaitPoint);
        if (customer == null) {
            SetState(ECustomerState.ChangeWaitPoint);
        } else {
            // While the point ahead is taken, the check retries after a random 0.3 to 1.5 s delay
            // on the same action queue, so Pause also suspends it.
            gameObject.RunActions(
                new MTDelayTime(Random.Range(0.3f, 1.5f)),
                new MTCallFunc(() => {
                    CheckNextWaitPoint();
                })
            );
        }
    }


    /// <summary>
    /// 播放动画
    /// clipName == null 停止动画
    /// </summary>
    private void PlayAnimation(string clipName, bool bei, bool dir) {
        // A null or empty name stops the current renderer's clip without switching renderers.
        if (string.IsNullOrEmpty(clipName)) {
            if (spine != null) {
                spine.loop = false;
                spine.AnimationName = null;
            }
            return;
        }

        // Deliver and idle clips are mirrored (x scale -1) on either renderer. On the front
        // renderer, walkWithIceAnim is mirrored when dir is true and unmirrored when false, and
        // walkAnim keeps whatever scale was last set there.
        if (bei) {
            spine = dataBeiAsset;
            spine.gameObject.SetActive(true);
            dataAsset.gameObject.SetActive(false);
            if (clipName == deliverAnim || clipName == idleAnim) {
                spine.transform.localScale = new Vector3(-1, 1, 1);
            } else {
                spine.transform.localScale = Vector3.one;
            }
        } else {
            spine = dataAsset;
            spine.gameObject.SetActive(true);
            dataBeiAsset.gameObject.SetActive(false);
            if (clipName == deliverAnim || clipName == idleAnim) {
                spine.transform.localScale = new Vector3(-1, 1, 1);
            }
            if (dir) {
                if (clipName == walkWithIceAnim) {
                    spine.transform.localScale = new Vector3(-1, 1, 1);
                }

            } else {
                if (clipName == walkWithIceAnim) {
                    spine.transform.localScale = Vector3.one;
                }
            }


        }
        // Setting an empty name first means the setter sees a change even when the same clip is
        // requested again.
        spine.loop = clipName != deliverAnim;
        spine.AnimationName = string.Empty;
        spine.AnimationName = clipName;
    }






    /// <summary>
    /// Only the active renderer is disabled; the hidden one is left as it is.
    /// </summary>
    public void Pause() {
        MTActionManager.Instance.PauseTarget(gameObject);
        if (spine != null) {
            spine.enabled = false;
        }
    }

    public void Resume() {
        MTActionManager.Instance.ResumeTarget(gameObject);
        if (spine != null) {
            spine.enabled = true;
        }
    }

    /// <summary>
    /// 调用这个会立刻复位
    /// </summary>
    public void Reset() {
        // Queued moves and retries are stopped first, so no pending callback can re-enter Wait or
        // Gohome after the freeze.
        gameObject.StopAllActions();
        SetState(ECustomerState.Freeze);
    }
}
