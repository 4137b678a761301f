/*
 * Shows a coin at a world position and lets its 'show' animation play for 0.8 s. It then flies the
 * coin along a curve to the top bar's coin graphic and, on arrival, returns it to the pool, adds
 * _cashValue to the bar and finishes. Update only counts down; the command ends from the curve's
 * callback, not from Update.
 */
using UnityEngine;
using Spine.Unity;

public class FlyingCashCmd : BaseCommand {
    private int _cashValue;//金币价值
    private Vector2 _startWorldPos;
    private float _timeCount;
    private SkeletonAnimation _anim;
    private GameObject _coinSpine;

    public FlyingCashCmd(int value, Vector2 worldPos) {
        _cashValue = value;
        _startWorldPos = worldPos;
    }

    public override void Start() {
		base.Start();
        //添加金币动画
        _coinSpine = AssetUtility.InstantiatePrefab("Effects/Spine/Gold");
        _coinSpine.transform.position = new Vector3(_startWorldPos.x, _startWorldPos.y, 0);
        // Parented with its world position kept, then its local z is zeroed so the coin sits on
        // the holder's plane.
        _coinSpine.transform.SetParent(EffectController.Current.uiEffectsHolder, true);
        Vector2 spos = _coinSpine.transform.localPosition;
        _coinSpine.transform.localPosition = new Vector3(spos.x, spos.y, 0);

        _anim = _coinSpine.GetComponent<SkeletonAnimation>();
        _anim.AnimationName = "show";

        _timeCount = 0.8f;
    }

    public override void Update(float deltaTime) {
        base.Update(deltaTime);
        if (_timeCount > 0) {
            _timeCount -= deltaTime;
            if (_timeCount > 0) {
                return;
            }
            StartFly();
            // Setting -1 stops Update from starting the flight a second time.
            _timeCount = -1;
        }
    }

    private void StartFly() {
        Vector2 endWorldPos = LevelTopBar.Current.CoinGraphic.transform.position;
        _anim.AnimationName = "fly";
        float flyDuration = 1.5f;

        var go = AssetUtility.InstantiatePrefab("Effects/Particle/Gold/Gold_flying");
        go.transform.SetParent(_coinSpine.transform, false);

        // The curve takes a world-space offset from the start, not an end point.
        var offset = endWorldPos - _startWorldPos;

        var info = new AnimCurveInfo(_coinSpine, offset.x, offset.y, 1f, 1f, flyDuration);
        info.endCallBack = OnArrived;
        AnimCurveManager.Current.CurveFlyTo(info, "GoldFlyCurve");
    }

    private void OnArrived() {
        AssetUtility.PoolDestroy(_coinSpine, 0f, true);
        LevelTopBar.Current.AddCash(_cashValue);
        Done();
    }
}
