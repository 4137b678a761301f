/*
 * Moves a flying monster to a target cell. Start locks the target, reparents the monster's view
 * into a path-animation rig chosen from the direction of travel, and schedules Done for when the
 * tween's time runs out. Done puts the view back into the grid, or creates one for a monster that
 * had none. It then clears the target's element and either swaps the origin and target cells, or
 * places the monster into the target when there is no origin, before starting the side shake. If
 * the view is missing at Start, Done runs at once.
 */
using UnityEngine;
using QuabeRex.Actions;
using QuabeRex.Utils;

public class FlyMobActionCmd : BaseCommand {
    //空降怪
    private ElementModel _flyMob;
    //源位置
    private CellModel _form;
    //目标位置
    private CellModel _target;

    private Element _flyMobView;

    public FlyMobActionCmd(ElementModel flyMob, CellModel form, CellModel target) {
        _flyMob = flyMob;
        _form = form;
        _target = target;
    }

    public override void Start() {
        base.Start();

        //target锁定要置换的单元格
        _target.WaitToReceive();

        _flyMobView = LevelController.Current.currGridView.GetElement(_flyMob);

        if (_flyMobView != null) {
            Transform holder = EffectController.Current.gridEffectsHolder;

            //重新设置父节点
            holder.AddChild(_flyMobView.transform);
            //设置本地坐标并将z坐标置为0，以便于计算方向
            Vector3 position = _flyMobView.transform.localPosition;
            position.z = 0;

            //方向向量
            Vector3 target = new Vector3(_target.col - position.x, _target.row - position.y, -10);
            //计算目标圆心角
            float angle = (Mathf.Atan2(target.y, target.x) / Mathf.PI * 180 + 360) % 360;
            string animPathString = "FlyMob_path_m";
            string animObjString = "FlyMob_GameObject_m";
            // In the upper half, within 10 degrees of vertical picks the 'u' path, 10 to 80
            // degrees off picks 'ru', and otherwise the 'm' path is kept; the lower half does the
            // same with 'd' and 'rd'. An angle of exactly 180 falls into the lower half. E.g. 45
            // gives |45 - 90| = 45, so 'ru'. Leftward targets reuse these paths, and target.x < 0
            // is passed to SetTargetPos.
            if (angle < 180) {
                angle = Mathf.Abs(angle - 90);
                if (angle < 10) {
                    animPathString = "FlyMob_path_u";
                    animObjString = "FlyMob_GameObject_u";
                } else if (angle < 80) {
                    animPathString = "FlyMob_path_ru";
                    animObjString = "FlyMob_GameObject_ru";
                }
            } else {
                angle = Mathf.Abs(angle - 270);
                if (angle < 10) {
                    animPathString = "FlyMob_path_d";
                    animObjString = "FlyMob_GameObject_d";
                } else if (angle < 80) {
                    animPathString = "FlyMob_path_rd";
                    animObjString = "FlyMob_GameObject_rd";
                }
            }

            //创建Sprite的父节点
            GameObject spriteGo = new GameObject();
            GameObject animGo = AssetUtility.InstantiatePrefab("Effects/Path/" + animObjString);
            
            holder.AddChild(spriteGo.transform, false);
            spriteGo.transform.localPosition = position;
            
            //将路径动画节点挂到Sprite的父节点下
            spriteGo.transform.AddChild(animGo.transform, false);
            animGo.transform.localPosition = Vector3.zero;
            //设置Sprite的父节点为接收节点
            animGo.transform.AddChild(_flyMobView.transform, false);
            _flyMobView.transform.localPosition = Vector3.zero;

            iTweenEvent flyTween = animGo.GetComponent<iTweenEvent>();
            float flyTime = 0;
            if (flyTween != null) {
                flyTween.Values["path"] = animPathString;
                flyTween.SetTargetPos(target, target.x < 0);
                // Without an iTweenEvent, flyTime stays 0 and the delay below is zero.
                flyTime = (float)flyTween.Values["time"];
                flyTween.Play();
            }

            animGo.AddComponent<RotionController>();

            // Done is called at the end of the flight and before the rig spriteGo is destroyed.
            spriteGo.RunActions(
                new MTDelayTime(flyTime),
                new MTCallFunc(Done),
                new MTDestroy(0f)
            );

            _flyMobView.ShowAnim("flying", true);
            SoundManager.Instance.MonsterFly();
            //查找飞行怪精灵的特效组件，并播放特效
            FlyMobAnimParticleController particle = _flyMobView.GetComponentInChildren<FlyMobAnimParticleController>();
            if (particle != null) {
                particle.OnShowFlyAnim(_flyMob.color, flyTime);
            }
        } else {
            Done();
        }
    }

    protected override void Done() {
		Grid gridView = LevelController.Current.currGridView;
		Engine engine = Engine.Instance;

		if (_flyMobView != null) {
			_flyMobView.UpdateHolder(gridView);
			_flyMobView.ShowAnim("landing", false);
		} else {
			// A monster with no view, as one launched from the queue, gets one where it lands.
			gridView.AddItem(AssetUtility.CreateElement(_flyMob));
		}
		
		SoundManager.Instance.MonsterEat();
        engine.TryAddSideShake(_target.pos);

        // The target's current element is removed first. With an origin, SwapCell moves the
        // monster from the origin into the target and the origin may receive again; without one,
        // the monster model is placed directly and given the target's coordinates.
        engine.ElementDisappear(_target);
        if (_form != null) {
            engine.SwapCell(_form, _target, true, true);
            _form.AllowToReceive();
        }
        else {
            _target.ReplaceElement(_flyMob);
            _flyMob.SetPosition(_target.row, _target.col);
        }
        // Snaps the view of whatever element the target now holds to its position.
        gridView.GetElement(_target.element).ResetPosition();

        _target.ForbidToReceive();

        Engine.Instance.StartSideShake();
        base.Done();
    }

    public override string ToString() {
        return "FlyMobActionCmd";
    }
}
