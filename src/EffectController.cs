/*
 * Spawns and times the board's visual effects: particle and Spine prefabs are loaded by resource
 * path, placed in cell coordinates under gridEffectsHolder or a given parent, and removed after a
 * duration through RunActions with MTDelayTime and MTDestroy. Most public Show and Play methods
 * only pick a prefab path, a sound, a scale and a duration, then go through ShowEffectAndDestroy,
 * which either starts a coroutine for a delayed spawn or builds the effect at once. A second group
 * moves objects: iTween path effects, named AnimCurveManager curves and Bezier moves carry items
 * from the board to top-bar targets under uiEffectsHolder, then report target changes through
 * ModelBinder. The static Current is set in Awake and cleared in OnDestroy, so it is only usable
 * while the component lives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class EffectController : MonoBehaviour
{

    /// <summary>
    /// Single shared instance; whichever EffectController ran Awake last is the one stored here.
    /// </summary>
    private static EffectController current;
    /// <summary>
    /// Null before Awake and after OnDestroy, so callers that run outside that window must check
    /// it.
    /// </summary>
    public static EffectController Current
    {
        get { return current; }
    }

    /// <summary>
    /// True while either holder still has a child. Effects parented to some other transform through
    /// the parent argument, or to a view, are not counted here.
    /// </summary>
    public bool isRunning {
        get {
            return uiEffectsHolder.childCount > 0 || gridEffectsHolder.childCount > 0;
        }
    }

    #region animation curve effects

    /// <summary>
    /// Parent for the objects that fly to the top-bar UI; ItemFlyByAnimCurve and
    /// CollectionFlyToTargetByAnimCurve move items here keeping their world position.
    /// </summary>
    public Transform uiEffectsHolder;
    /// <summary>
    /// Default parent for board effects; positions given as (col, row) are local to this transform,
    /// so one unit is one cell.
    /// </summary>
    public Transform gridEffectsHolder;

    /// <summary>
    /// Index into commonCurves; each CURVE_ value from 0 to 8 selects the curve name at the same
    /// position in the array built in Awake.
    /// </summary>
    public const int CURVE_ITEM_FLY = 0;  // 道具飞向目标点
    public const int CURVE_COLLECTION = 1;  // 收藏物飞向目标点
    public const int CURVE_MUSIC_BALLOON = 2;  // 音符气球道具飞向目标点
    public const int CURVE_UMBRELLA_FLY = 3;   // 雨伞
    public const int CURVE_TABLE_FLY = 4;   // 桌子
    public const int CURVE_DOOR_FLY = 5;     //门
    public const int CURVE_LAMP_FLY = 6;     //灯
    public const int CURVE_STATUE = 7;//Statue
    public const int CURVE_TELEPHONE = 8;//Telephone

    /// <summary>
    /// Curve names looked up by the CURVE_ indexes. It holds ten names, so the last one,
    /// TicketFlyToTrainCurve, has no constant; an index of 10 or more throws
    /// IndexOutOfRangeException in ItemFlyToTargetByAnimCurve.
    /// </summary>
    private string[] commonCurves;
    #endregion
    void Awake()
    {
        // Set before anything else so other objects' Start code can already reach Current.
        current = this;

        //为了让水果图标、水果边框、鱼图标这些飞向目标点时，显示在最前面显示
        gridEffectsHolder.transform.localPosition = new Vector3(0, 0, -15);

        // Order matters: ItemFlyByAnimCurve compares the requested curve name against entries
        // picked by the CURVE_ constants, so moving an entry changes which curve gets the faster
        // speeds.
        commonCurves = new string[]
        {
            "ItemFlyCurve1",
            "CollectionFlyCurve",
            "MusicBalloonFlyCurve",
            "UmbrellaFlyCurve",
            "TableFlyCurve",
            "DoorFlyCurve",
            "LampFlyCurve",
            "StatueFlyCurve",
            "TelephoneFlyCurve",
            "TicketFlyToTrainCurve"
        };
    }

    void OnDestroy()
    {
        // Clears the static so a destroyed controller is not kept reachable through Current.
        current = null;
    }

    /// <summary>
    /// Cell overload: col becomes x and row becomes y, so (row 2, col 5) places the effect at local
    /// (5, 2, 0).
    /// </summary>
    public GameObject ShowEffectAndDestroy(
        string path,
        int row,
        int col,
        float delay = 0f,
        float duration = 1f,
        float scale = 1f,
        Transform parent = null)
    {
        var curPos = new Vector3(col, row, 0);
        return ShowEffectAndDestroy(path, curPos, delay, duration, scale, parent);
    }

    /// <summary>
    /// Same as the cell overload but with fractional coordinates, for positions between cells.
    /// </summary>
    public GameObject ShowEffectAndDestroy(
        string path, float x, float y,
        float delay = 0f,
        float duration = 1f,
        float scale = 1f,
        Transform parent = null)
    {
        var curPos = new Vector3(x, y, 0);
        return ShowEffectAndDestroy(path, curPos, delay, duration, scale, parent);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="effect"></param>
    /// <param name="delay"></param>
    /// <param name="duration"> 表示特效显示持续的时间 </param>
    public GameObject ShowEffectAndDestroy(
        string path, Vector3 curPos,
        float delay = 0f,
        float duration = 1f,
        float scale = 1f,
        Transform parent = null,
        string sortingLayer = null,
        float curRot = 12345f)
    {
        // Any positive delay takes the coroutine path; the object does not exist yet, so null is
        // returned and callers that use the result must pass a delay of 0.
        if (delay > 0)
        {
            StartCoroutine(
                DelayShowEffectAndDestroy(path, curPos,
                    delay, duration, scale, parent, sortingLayer, curRot));
            return null;
        }

        // No delay: the effect is built now and returned, or null if the prefab failed to load.
        return DoShowEffectAndDestroy(
            path, curPos, duration, scale, parent, sortingLayer, curRot);
    }

    /// <summary>
    /// Coroutine body for delayed effects; the effect it builds is dropped, since the caller
    /// already received null. It runs on this component, so it stops if the controller is disabled
    /// or destroyed before the wait ends.
    /// </summary>
    private IEnumerator DelayShowEffectAndDestroy(
        string path, Vector3 curPos,
        float delay = 0f,
        float duration = 1f,
        float scale = 1f,
        Transform parent = null,
        string sortingLayer = null,
        float curRot = 12345f)
    {
        yield return new WaitForSeconds(delay);

        DoShowEffectAndDestroy(path, curPos, duration, scale, parent, sortingLayer, curRot);
    }

    /// <summary>
    /// Builds one effect: loads the prefab, sets position, optional rotation and sorting layer,
    /// scales the transform and its particles, parents it, then schedules restore and removal when
    /// duration is positive.
    /// </summary>
    private GameObject DoShowEffectAndDestroy(
        string path, Vector3 curPos,
        float duration = 1f,
        float scale = 1f,
        Transform parent = null,
        string sortingLayer = null,
        float curRot = 12345f)
    {
        var effect
            = AssetUtility.InstantiatePrefab(path, true, true);
        // A missing prefab ends the call with null and no other side effect.
        if (effect == null)
        {
            return null;
        }

        // NOTE
        // 位置一定要在添加到父节点之前设置
        // 注意位置不能设置为相对于屏幕
        effect.transform.localPosition = curPos;

        // 12345 is a marker meaning leave the prefab's rotation alone; any other value is a z
        // rotation in degrees.
        if (curRot != 12345f)
        {
            effect.transform.localRotation = Quaternion.Euler(0, 0, curRot);
        }

        // The sorting layer is applied only to the first Renderer under the first SkeletonRenderer
        // found, so effects without a Spine skeleton ignore it.
        if (sortingLayer != null)
        {
            var res = effect.GetComponentInChildren<Spine.Unity.SkeletonRenderer>();
            if (res != null)
            {
                var renderer = res.gameObject.GetComponentInChildren<Renderer>();
                if (renderer != null)
                {
                    renderer.sortingLayerName = sortingLayer;
                }
            }
        }

        // Kept so the duration callback can put the transform back to its prefab scale.
        var originScale = effect.transform.localScale;

        // All three axes are multiplied; with prefab scale (1, 1, 1) and scale 0.6 the effect
        // becomes (0.6, 0.6, 0.6).
        if (scale != 1f)
        {
            effect.transform.localScale
                = new Vector3(
                    originScale.x * scale, originScale.y * scale, originScale.z * scale);
        }

        // 父节点一定不能设置为null
        if (parent == null)
        {
            gridEffectsHolder.AddChild(effect.transform, false);
        }
        else
        {
            parent.AddChild(effect.transform, false);
        }

        // Particle startSize is scaled separately because the transform's scale is not applied to
        // particle size here; ScaleParticle returns at once for scale 1.
        ScaleParticle(effect.transform, scale);

        // 如果持续时间小于等于0，不要调用这个调用，就不会被销毁，
        // 只有等待删除上一级棋盘节点时会被销毁
        if (duration > 0f)
        {
            // After duration seconds the transform scale and particle sizes are undone (1 / scale
            // reverses the earlier multiply) before MTDestroy runs, so the object is left at its
            // unscaled size. A scale of 0 would make 1 / scale infinite.
            effect.RunActions(
                new MTDelayTime(duration),
                new MTCallFunc(
                    delegate
                    {
                        // The null check covers the effect being destroyed by other code, for
                        // example with its parent, before the delay ends.
                        if (effect != null)
                        {
                            effect.transform.localScale = originScale;
                            ScaleParticle(effect.transform, 1 / scale);
                        }
                    }
                ),
                new MTDestroy()
            );
        }

        return effect;
    }

    /// <summary>
    /// 对当前节点下所有子节点里的粒子特效进行缩放，包括自身
    /// 目前用于缩放冰层破碎特效
    /// </summary>
    /// <param name="curTransform"></param>
    /// <param name="scale"></param>
    public void ScaleParticle(Transform curTransform, float scale = 1.0f)
    {
        // Scale 1 changes nothing, so the walk is skipped.
        if (scale == 1.0f)
            return;
        // Visits every descendant depth-first and multiplies startSize of each ParticleSystem
        // found; calling with 0.5 and later with 2 returns the sizes to their start values.
        var n = curTransform.childCount;
        for (int i = 0; i < n; i++)
        {
            var child = curTransform.GetChild(i);
            var particle = child.gameObject.GetComponent<ParticleSystem>();
            if (particle != null)
                particle.startSize *= scale;
            ScaleParticle(child, scale);
        }
    }

    /// <summary>
    /// Counterpart for effects that were scaled up front: divides the transform scale and particle
    /// sizes by scale, then returns the object through ObjectPool. Pass the same scale that was
    /// used when the effect was shown.
    /// </summary>
    public void DestroyEffect(GameObject effect, float scale = 1f)
    {
        if (scale != 1f)
        {
            var localScale = effect.transform.localScale;
            localScale = effect.transform.localScale / scale;
            effect.transform.localScale = localScale;
            ScaleParticle(effect.transform, 1 / scale);
        }

        ObjectPool.PoolDestroy(effect);
    }

    // 在特效上添加路径动画
    public float AddItweenPathEffectToEffectWithCallBack(
        GameObject effectPathGO,
        string itweenPath, string flyPath,
        Vector3 start, Vector3 end, bool refect, MTCallFunc callBack)
    {
        // Builds a three-level chain: an empty container at start under gridEffectsHolder, the
        // iTween prefab at its origin, and the given effect at the prefab's origin, so moving the
        // iTween node carries the effect.
        var itweenGameObject
            = AssetUtility.InstantiatePrefab(itweenPath, true, true);
        var effectsGameObject = new GameObject();

        gridEffectsHolder.AddChild(effectsGameObject.transform, false);
        effectsGameObject.transform.localPosition = start;

        effectsGameObject.transform.AddChild(itweenGameObject.transform, false);
        itweenGameObject.transform.localPosition = Vector3.zero;

        itweenGameObject.transform.AddChild(effectPathGO.transform, false);
        effectPathGO.transform.localPosition = Vector3.zero;

        // Without an iTweenEvent the time stays 0, so the callback and MTDestroy run with no delay
        // and no movement is played.
        var itweenPathTemplate = itweenGameObject.GetComponent<iTweenEvent>();
        float time = 0;
        if (itweenPathTemplate != null)
        {
            // The path name and target are written before Play, since Play reads these values. The
            // time entry must hold a boxed float, or the cast throws InvalidCastException.
            itweenPathTemplate.Values["path"] = flyPath;
            itweenPathTemplate.SetTargetPos(end, refect);
            time = (float)itweenPathTemplate.Values["time"];
            itweenPathTemplate.Play();
        }

        // After the path time the caller's callBack runs, then MTDestroy is run on the container.
        // The return value lets callers wait the same time.
        effectsGameObject.RunActions(
            new MTDelayTime(time),
           callBack,
            new MTDestroy()
        );
        return time;
    }

    /// <summary>
    /// Creates a Fish element model of the given color with no bomb type, places it at (row, col)
    /// and parents its view to gridEffectsHolder; the caller owns the returned element and its
    /// removal.
    /// </summary>
    public Element CreateCloverAsMissile(int row, int col, ElementColor color)
    {
        var elementModel = ElementModel.CreateFish(color, BombType.None);
        elementModel.SetPosition(row, col);
        var element = AssetUtility.CreateElement(elementModel, false);
        gridEffectsHolder.AddChild(element.transform, false);
        return element;
    }

    // 在路径上添加飞行特效
    public float AddItweenPathEffect(
        string itweenPath, string flyPath, string effectPath,
        Vector3 start, Vector3 end, bool refect)
    {
        // Same container chain as AddItweenPathEffectToEffectWithCallBack, but the effect prefab
        // is loaded from effectPath and no callback runs at the end.
        var itweenGameObject
            = AssetUtility.InstantiatePrefab(itweenPath, true, true);
        var effectGameObject
            = AssetUtility.InstantiatePrefab(effectPath, true, true);
        var effectsGameObject = new GameObject();

        gridEffectsHolder.AddChild(effectsGameObject.transform, false);
        effectsGameObject.transform.localPosition = start;

        effectsGameObject.transform.AddChild(itweenGameObject.transform, false);
        itweenGameObject.transform.localPosition = Vector3.zero;

        itweenGameObject.transform.AddChild(effectGameObject.transform, false);
        effectGameObject.transform.localPosition = Vector3.zero;

        var itweenPathTemplate = itweenGameObject.GetComponent<iTweenEvent>();
        float time = 0;
        if (itweenPathTemplate != null)
        {
            itweenPathTemplate.Values["path"] = flyPath;
            itweenPathTemplate.SetTargetPos(end, refect);
            time = (float)itweenPathTemplate.Values["time"];
            itweenPathTemplate.Play();
        }

        effectsGameObject.RunActions(
            new MTDelayTime(time),
            new MTDestroy()
        );
        return time;
    }

    #region popcorn的飞行
    /// <summary>
    /// 爆米花桶飞行特效, 动画
    /// </summary>
    /// <param name="startPos">
    /// 从触发爆米花飞行的关卡组件的世界位置转换到粒子系统的坐标系下的相对位置
    /// </param>
    /// <param name="end">
    /// 直接使用参数即可
    /// </param>
    public float PopcornFlyCurve(Vector2 startPos, GridPosition end)
    {
        // The grid position becomes (col, row) so it is in the same axes as startPos.
        var endPos = new Vector2(end.col, end.row);
        // A purple Jelly element is created as the flying body; the bucket particle prefab is
        // attached to it as its first child.
        var elementModel = ElementModel.CreateJelly(ElementColor.Purple);
        GameObject go = AssetUtility.CreateElement(elementModel, false).gameObject;
        go.transform.SetParent(gridEffectsHolder);
        go.transform.localPosition = new Vector3(startPos.x, startPos.y, 0);
        // NOTE: 只对元素有效，添加特效无效
        go.SetSortingLayer("AboveGrid");
        go.SetSortingOrder(-60);
        var popcornMoveGO = AssetUtility.InstantiatePrefab("Effects/Particle/popcornbucket/PopcornBucket_fiying", true, true);
        popcornMoveGO.transform.SetParent(go.transform);
        popcornMoveGO.transform.localPosition = Vector3.zero;

        // NOTE: trailRender的BUG，需要重新激活
        TrailRendererBugFix(popcornMoveGO);
        // Scale grows with the squared distance: InverseLerp maps 1 to 144 (distances 1 to 12)
        // onto 0 to 1. For diff (3, 4) the square is 25, percent is about 0.168 and scale is about
        // 0.834; beyond 12 it stays at 1.
        var diff = endPos - startPos;
        // 距离在 12 以内保持在 0.8 + (diff.x / 12) * (0.2)
        // 超过12不再增加
        var percent = Mathf.InverseLerp(1, 144, diff.sqrMagnitude);
        var scale = Mathf.Lerp(0.8f, 1, percent);

        // The same scale value is passed as the last AnimCurveInfo argument, and it is also what
        // the method returns.
        var info = new AnimCurveInfo(go, diff.x, diff.y, 1, 1, scale);
        // On arrival the body goes back to the Default layer and order 0, hides the bucket
        // particle (child 0), and is destroyed 0.3 s later.
        info.endCallBack = () =>
        {
            go.SetSortingLayer("Default");
            go.SetSortingOrder(0);
            go.transform.GetChild(0).gameObject.SetActive(false);
            go.RunActions(new MTDelayTime(0.3f),
                new MTCallFunc(delegate
                {
                    GameObject.Destroy(go);
                }));
        };
        var curveName = "PopcornFlyCurve";
        AnimCurveManager.Current.CurveFlyTo(info, curveName);
        // 返回时间只包含特效飞行时间
        return scale;
    }
    #endregion
    #region others

    /// <summary>
    /// Returns the path time for JamJar and PopcornBucket elements and 0 for any other type, which
    /// plays nothing.
    /// </summary>
    public float PlayTriggerFlyAnim(ElementModel elementModel, GridPosition endPos){
        var lifeTime = 0f;
        var startPos = new Vector3(elementModel.col, elementModel.row, 0);
        // diff is the offset from the element's cell to endPos, and it is this offset, not endPos,
        // that is given to AddItweenPathEffect as the target.
        var diff = new Vector3(endPos.col - startPos.x, endPos.row - startPos.y, 0);
        var spinePath = "flying_path1";
        switch (elementModel.type)
        {
            // Example: element at col 3 flying to col 4 gives diff.x 1, so flying_path2 is used
            // and the path is not mirrored; diff.x of -3 keeps flying_path1 and mirrors it because
            // diff.x is below 0.
            case ElementType.JamJar:
                // 横向差距较小的情况使用更加平滑的direct曲线
                if (Mathf.Abs(diff.x) < 2)
                    spinePath = "flying_path2";

                lifeTime = AddItweenPathEffect(
                    "Effects/Path/flying_GameObject_1",
                    spinePath,
                    "Effects/Particle/jam/jam_flying",
                    startPos,
                    diff,
                    diff.x < 0);
                break;
            case ElementType.PopcornBucket:
                if (Mathf.Abs(diff.x) < 2)
                    spinePath = "flying_path2";

                lifeTime = AddItweenPathEffect(
                    "Effects/Path/flying_GameObject_1",
                    spinePath,
                    "Effects/Particle/popcorn_flying/popcorn_flying",
                    startPos,
                    diff,
                    diff.x < 0);
                break;
            default:
                break;
        }
        return lifeTime;
    }

    #endregion

    /// <summary>
    /// 破碎相关特效播放
    /// 根据障碍物当前生命值hp播放特效
    /// </summary>
    /// <param name="view">被破碎障碍物的视图</param>
    /// <param name="hp">障碍物当前生命值</param>
    public void PlayBreakObstacleEffect(Obstacle view, int hp)
    {
        // path stays null for any type not handled below, and then nothing is shown.
        var obstacle = view.obstacle;
        string path = null;
        //气泡破碎特效
        if (hp == 1 && obstacle.type == ObstacleType.Bubble)
        {
            SoundManager.Instance.CollectBubble();
            path = "Effects/Particle/Bubble/bubble_break";
        }
        switch (obstacle.type)
        {
            //椒盐脆饼破碎
            case ObstacleType.Pretzel:
                SoundManager.Instance.BreakPretzel();
                path = "Effects/Particle/Pretzel/pretzel_break";
                break;
            case ObstacleType.Chain: //椒盐冰链玻璃破碎，使用椒盐脆饼的
                SoundManager.Instance.BreakPretzel();
                path = "Effects/Particle/Pretzel/pretzel_break";
                break;
        }
        // z is zeroed so the effect sits on the board plane whatever depth the view had.
        if(path != null){
            var pos = view.transform.localPosition;
            pos.z = 0;
            ShowEffectAndDestroy(path, pos);
        }
    }

    /// <summary>
    /// 消除元素特效播放
    /// </summary>
    /// <param name="view"></param>
    public void PlayElimElementEffect(Element view)
    {
        // Picks an effect path, sound, optional scaleTo and delay from the element type and, for
        // several types, its hp; a type left with a null path plays only its sound.
        var element = view.element;
        string path = null;
        // -1 marks no value.
        float scaleTo = -1;
        float delayTime = 0;

        switch (element.type)
        {
            case ElementType.Jelly:
            case ElementType.MarkedJelly:
                if (element.color == ElementColor.MagicMirror)
                {
                    path = "Effects/Particle/FireworkPillows/FireworkPillows_eliminate";
                }
                else
                {
                    // The color's integer value is put in the path, so color 2 loads
                    // brick2_eliminate.
                    path = "Effects/Particle/brick_eliminate/brick" + (int)element.color + "_eliminate";
                }
                break;
            case ElementType.CupCake:
                SoundManager.Instance.ElimTeaCup();
                path = "Effects/Particle/cake/cake_break";
                scaleTo = 1.4f;
                break;
            case ElementType.Waffle:
                SoundManager.Instance.ElimBook();
                // hp 5 and 6 have their own prefabs, hp 2 to 4 share one, and every other hp,
                // including 1, 0 or negatives, uses waffle1_break.
                if (element.hp == 5)
                {
                    path = "Effects/Particle/Waffle/waffle5_break";
                }
                else if (element.hp == 6)
                {
                    path = "Effects/Particle/Waffle/waffle6_break";
                }
                else if (element.hp >= 2 && element.hp <= 4)
                {
                    path = "Effects/Particle/Waffle/waffle4_2_break";
                }
                else
                {
                    path = "Effects/Particle/Waffle/waffle1_break";
                }
                break;
            case ElementType.MiceBox:
                SoundManager.Instance.ElimMiceBox(element.hp);
                // The prefab number is hp + 1, so hp 2 loads MiceBox_broken_3.
                path = "Effects/Particle/MiceBox_broken/MiceBox_broken_" + (element.hp + 1);
                break;
            case ElementType.HoneyJar:
                SoundManager.Instance.BreakHoneyJar();
                path = "Effects/Particle/honeyJar/honey_jar_break";
                break;
            case ElementType.JamJar:
                SoundManager.Instance.JamJarGrowUp();
                path = "Effects/Particle/jam/jam_jar_strike";
                break;
            // PopcornBucket, AddStep and FireWork only play sounds here; their path stays null.
            case ElementType.PopcornBucket:
                SoundManager.Instance.PopcornBucketGrowUp();
                break;
            case ElementType.FlyMob:
                // 等待飞鱼图标显示完成的一段时间后再播放
                if (element.hp == 0)
                {
                    // The element view itself is moved under gridEffectsHolder before the effect
                    // is chosen, only when hp reaches 0.
                    gridEffectsHolder.AddChild(view.transform, false);
                    path = "Effects/Particle/fly_mob/eliminate_effect_"
                        + (int)element.color;
                }
                break;
            case ElementType.CottonCandy:
                SoundManager.Instance.ElimCotton();
                path = "Effects/Particle/CottonCandy/CottonCandy_eliminate";
                scaleTo = 1.6f;
                break;
            //礼物
            case ElementType.Gift:
                path = "Effects/Particle/gift/gift_eliminate_" + (int)element.color;
                break;
            //锁
            case ElementType.Lock:
                //锁的消除特效先使用杯子的
                SoundManager.Instance.ElimTeaCup();
                path = "Effects/Particle/cake/cake_break";
                scaleTo = 1.4f;
                break;
            case ElementType.AddStep:
                SoundManager.Instance.ElimAddStep();
                break;
            case ElementType.ColorCopier:
                //镜子消除特效
                path = "Effects/Particle/Mirror/Mirror_1";
                break;
            case ElementType.Stone:
                {
                    //石头消除特效
                    path = "Effects/Particle/stone/stone_eliminate_" + element.hp;
                    SoundManager.Instance.StoneElim(element.hp);
                }
                break;
            case ElementType.Button:
                {
                    // hp 2 uses Button_3_2_0; hp 0 depends on lastHp, with more than 2 giving
                    // Button_3_4_0; any other hp uses Button_4_32_1_0. The sound plays in every
                    // case.
                    if (element.hp == 2) path = "Effects/Particle/Button/Button_3_2_0";
                    else if (element.hp == 0)
                    {
                        if (element.lastHp > 2)
                            path = "Effects/Particle/Button/Button_3_4_0";
                        else
                            path = "Effects/Particle/Button/Button_1_2_0";
                    }
                    else
                        path = "Effects/Particle/Button/Button_4_32_1_0";
                    SoundManager.Instance.ElimButton();
                }
                break;
            case ElementType.AntiqueBox:
                {
                    scaleTo = 1.4f;
                    path = "Effects/Particle/antiquebox/antiquebox_break";
                    // Works with hp + 1. 5 and 1 append the number (antiquebox_break5), 4 and 3
                    // share 4_3, 2 plays 2_has only when the cell holds an Antique collection, and
                    // any other value clears the path. The sound is played for every value.
                    var hp = element.hp + 1;
                    SoundManager.Instance.ElimAntiqueBox(hp);
                    if (hp == 5 || hp == 1)
                    {
                        path += hp;
                    }
                    else if (hp == 4 || hp == 3)
                    {
                        path += "4_3";
                    }
                    else if (hp == 2)
                    {
                        // Reads the current grid through LevelController, so this branch needs a
                        // level with a grid view loaded.
                        var grid = LevelController.Current.currGridView.model;
                        var cell = grid.GetCellAt(element.row, element.col);
                        if (cell.collectionModel != null
                            && cell.collectionModel.type == CollectionType.Antique)
                        {
                            path += "2_has";
                        }
                        else
                        {
                            path = null;
                        }
                    }
                    else
                    {
                        path = null;
                    }
                }
                break;
            case ElementType.FireWork: //蜡烛台
                {
                    if (element.hp >= 1)
                    {
                        SoundManager.Instance.PlayCandelabraSound(SoundManager.CandelabraSoundType.LitFirstOrSecondCandle);
                    }
                    else
                    {
                        SoundManager.Instance.PlayCandelabraSound(SoundManager.CandelabraSoundType.LitThirdCandle);
                    }
                }
                break;
            case ElementType.Table:
                scaleTo = 3f;
                path = "Effects/Particle/Table/Table_eliminate";
                break;
            case ElementType.Lamp:
                scaleTo = 1.5f;
                path = "Effects/Particle/Lamp/Lamp_eliminate";
                break;
            case ElementType.CuckooClock:
                if (element.hp == 0)
                {
                    // Delays the effect by 0.18 s.
                    delayTime = 0.18f;//布谷鸟的飞行粒子是从正上方飞到一般时间
                    scaleTo = 1.5f;
                    path = "Effects/Particle/CuckooClock/CuckooClock_eliminate";
                }
                break;
            case ElementType.Statue:
                scaleTo = 2.1f;
                if (element.hp == 2 || element.hp == 1)
                {
                    path = "Effects/Particle/statue/statue_1";
                }
                else
                {
                    path = "Effects/Particle/statue/statue_2";
                }
                break;
            case ElementType.Telephone:
                path = "Effects/Particle/Telephone/Telephone_eliminate";
                scaleTo = 2.7f;
                break;
        }

        // The effect goes at the view's local position with z set to 0.
        if (path != null)
        {
            var pos = view.transform.localPosition;
            pos.z = 0;
            // scaleTo is passed as the fourth argument, which is the duration parameter, so for
            // example Table effects live 3 s; without a value the default 1 s applies. The
            // transform scale stays 1 in both calls.
            if (scaleTo >= 0)
                ShowEffectAndDestroy(path, pos, delayTime, scaleTo);
            else
                ShowEffectAndDestroy(path, pos, delayTime);
        }

    }

    /// <summary>
    /// 碾碎附加物特效播放
    /// </summary>
    /// <param name="view"></param>
    public void PlayCrushAdditionEffect(Addition view)
    {
        // Only IceLayer, Honey and Tiles have crush effects; other addition types show nothing.
        var addition = view.addition;
        string path = null;
        switch (addition.type)
        {
            case AdditionType.IceLayer:
                path = "Effects/Particle/ice_layer/ice_layer_break";
                break;
            case AdditionType.Honey:
                path = "Effects/Particle/honey/honey_break";
                break;
            case AdditionType.Tiles: //地砖碾碎
                path = "Effects/Particle/Floor/Floor_eliminate";
                break;
        }
        if (path != null)
        {
            var pos = view.transform.localPosition;
            pos.z = 0;
            ShowEffectAndDestroy(path, pos);
        }
    }

    /// <summary>
    /// 添加附加物效果
    /// </summary>
    /// <param name="view"></param>
    public void PlayAddAdditionEffect(Addition view)
    {
        // Only Honey has a spread effect; it starts 0.2 s late and keeps the view's own z, unlike
        // the other Play methods.
        var delay = 0f;
        var addition = view.addition;
        string path = null;
        switch (addition.type)
        {
            case AdditionType.Honey:
                delay = 0.2f;
                path = "Effects/Particle/honey/honey_spread";
                break;
        }
        if (path != null)
            ShowEffectAndDestroy(path, view.transform.localPosition, delay);
    }

    /// <summary>
    /// 炸弹或大鱼被消除时生成时的特效
    /// </summary>
    public void PlayComplexBornEffect(Element view)
    {
        var element = view.element;
        string path = null;
        switch (element.type)
        {
            // Every Bomb subtype uses the same bomb prefab; only the sound differs, and a subtype
            // not listed gets no sound.
            case ElementType.Bomb:
                    path = "Effects/Particle/bomb/bomb";
                    switch ((BombType)element.subType)
                    {
                        case BombType.Horizontal:
                        case BombType.Vertical:
                            SoundManager.Instance.CreateStripedBomb();
                            break;
                        case BombType.Color:
                            SoundManager.Instance.CreateColorBomb();
                            break;
                        case BombType.Square:
                            SoundManager.Instance.CreateSquareBomb();
                            break;
                        case BombType.Cross:
                            SoundManager.Instance.CreateCrossBomb();
                            break;
                    }
                break;
            // Fish only plays a sound; path stays null.
            case ElementType.Fish:
                SoundManager.Instance.CreateQuadBomb();
                break;
        }

        if (path != null)
        {
            // The effect is parented to the element view itself, with z -0.001 placing it just in
            // front of the view. The positional arguments are delay 0, duration 1, scale 1.
            var localPosition = new Vector3(0, 0, -0.001f);
            ShowEffectAndDestroy(path, localPosition,0,1,1,view.transform);
        }

        // The view's bomb animation runs for every type, whether or not an effect was shown.
        view.ShowBombAnim();
    }

    public void ShowBombFormEffect(int row, int col, Transform parent = null)
    {
        var path = "Effects/Particle/bomb/bomb";
        ShowEffectAndDestroy(path, row, col, parent: parent);
    }

    public void ShowJamSpreadEffect(int row, int col)
    {
        var path = "Effects/Particle/jam/jam_spread";

        // Lives 5 s instead of the default 1 s.
        ShowEffectAndDestroy(path, row, col, duration: 5f);

        SoundManager.Instance.SprawJam();
    }

    public void ShowJellyElimEffect(ElementColor color, int row, int col)
    {
        var path = "Effects/Particle/brick_eliminate/brick"
            + (int)color + "_eliminate";

        ShowEffectAndDestroy(path, row, col);
    }

    public void ShowGiftElimEffect(ElementColor color, int row, int col)
    {
        var path = "Effects/Particle/gift/gift_eliminate_" + (int)color;

        ShowEffectAndDestroy(path, row, col);
    }

    /// <summary>
    /// Pops the score of an elimination at (row, col): it rises half a cell and goes after 0.8 s.
    /// Later matches of a cascade (matchNo up to 6) pop larger. Nothing shows for a score of 0.
    /// </summary>
    public void ShowElimScore(float row, float col, int score, ElementColor color, int matchNo = 1)
    {
        // Zero and negative scores return before any object is created.
        if (score <= 0)
        {
            return;
        }
        var pop = new GameObject("ElimScore_" + color);
        pop.AddComponent<TextMesh>().text = score.ToString();
        gridEffectsHolder.AddChild(pop.transform, false);
        pop.transform.localPosition = new Vector3(col, row, 0);
        // matchNo is clamped to 1 to 6, so 4 gives scale 1.3 and 10 gives 1.5; only x and y are
        // scaled.
        float scale = 1f + 0.1f * (Mathf.Clamp(matchNo, 1, 6) - 1);
        pop.transform.localScale = new Vector3(scale, scale, 1f);
        pop.RunActions(
            new MTMoveBy(0.8f, new Vector3(0, 0.5f, 0)),
            new MTDestroy());
    }

    public void ShowHBombEffect(
        ElementColor color,
        int row,
        int col,
        float scale = 1f,
        bool madeByColorBomb = false)
    {
        string path;

        // MagicMirror uses the pillow variant and ignores madeByColorBomb; other colors share one
        // prefab and add the _cai suffix when made by a color bomb. Each effect lives 2 s.
        if (color == ElementColor.MagicMirror)
        {
            path = "Effects/Particle/FireworkPillows/FireworkPillows_heng";
        }
        else
        {
            path = "Effects/Particle/explode_striped_hop/zha_heng";
            if (madeByColorBomb)
            {
                path = path + "_cai";
            }
        }

        ShowEffectAndDestroy(path, row, col, duration: 2f, scale: scale);
    }

    public void ShowVBombEffect(
        ElementColor color,
        int row,
        int col,
        float scale = 1f,
        bool madeByColorBomb = false)
    {
        string path;
        // Vertical counterpart of ShowHBombEffect with the same rules for MagicMirror and the _cai
        // suffix.
        if (color == ElementColor.MagicMirror)
        {
            path = "Effects/Particle/FireworkPillows/FireworkPillows_shu";
        }
        else
        {
            path = "Effects/Particle/explode_striped_hop/zha_shu";
            if (madeByColorBomb)
            {
                path = path + "_cai";
            }
        }

        ShowEffectAndDestroy(path, row, col, duration: 2f, scale: scale);
    }

    /// <summary>
    /// 显示八方向的大风扇特效：包括横向的大风扇，纵向的大风扇，以及四个斜向的大风扇
    /// </summary>
    public void ShowEightDirectionBombEffect(
        ElementColor color,
        int row,
        int col,
        float scale = 1f)
    {
        // The color argument is replaced with Blue, so the horizontal and vertical paths always
        // use the blue prefabs; the two diagonal paths have a fixed brick1 name.
        color = ElementColor.Blue;
        var path = "Effects/Particle/explode_striped/brick" + (int)color + "_horizontal";
        // Four effects at the same cell, each living 2 s at the same scale: horizontal, vertical
        // and the two diagonals.
        ShowEffectAndDestroy(path, row, col, duration: 2f, scale: scale);

        var path1 = "Effects/Particle/explode_striped/brick" + (int)color + "_vertical";
        ShowEffectAndDestroy(path1, row, col, duration: 2f, scale: scale);

        var path2 = "Effects/Particle/explode_striped/brick1_northEast";
        ShowEffectAndDestroy(path2, row, col, duration: 2f, scale: scale);

        var path3 = "Effects/Particle/explode_striped/brick1_northWest";
        ShowEffectAndDestroy(path3, row, col, duration: 2f, scale: scale);
    }
    public void ShowSBombEffect(
        ElementColor color,
        int row,
        int col) {
        var path = "Effects/Spine/Bomb/SpineZhaShizi";
        // The returned object is used directly, so this needs the prefab to load and carry a
        // SkeletonAnimation; delay is 0, so the object is built at once.
        var go = ShowEffectAndDestroy(path, row, col, duration: 2);
        var anime = go.GetComponent<Spine.Unity.SkeletonAnimation>();

        // Track 0 plays bomb_square once, without looping.
        anime.AnimationState.SetAnimation(0, "bomb_square", false);
    }

    public void ShowColorWithColorCombination(
        Vector3 curPos)
    {
        // Three layered effects at one position, all without delay: two particles living 2.3 s and
        // 2.1 s and a Spine effect living 2.3 s.
        var path1 = "Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_1_a";
        ShowEffectAndDestroy(path1, curPos, 0, 2.3f);

        var path2 = "Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_1_b";
        ShowEffectAndDestroy(path2, curPos, 0f, 2.1f);

        var path3 = "Effects/Spine/SpecialEffect/ColorBomb_ColorBomb";
        ShowEffectAndDestroy(path3, curPos, 0f, 2.3f);
    }

    public void ShowCommonCombination(
        Vector3 curPos)
    {
        var path = "Effects/Particle/move_combination/move_combination_1";
        ShowEffectAndDestroy(path, curPos, 0f, 3f);
    }

    public void ShowColorWithColorExplosion(
        Vector3 curPos)
    {
        var path1 = "Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_2";
        // Starts 2.1 s later through the coroutine path and lives 2 s; it returns nothing.
        ShowEffectAndDestroy(path1, curPos, 2.1f, 2f);
    }
    public void ShowColorWithColorExplosionMagicMirror(
        Vector3 curPos)
    {
        var path1 = "Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_2";
        // Same prefab as ShowColorWithColorExplosion but shown at once.
        ShowEffectAndDestroy(path1, curPos, 0f, 2f);
    }

    public void ShowSquareWithSquare(
        Vector3 curPos, ElementColor color, int power = 2)
    {
        var path =  "Effects/Spine/Bomb/SpineZhaSquare";
        var scale = 1.5f;
        string anime = null;
        // power 1, 2 and 3 choose the 3x3, 5x5 and 7x7 animations; other values leave anime null.
        if (power == 1) {
            anime = "bomb_cross_3x3";
        } else if (power == 2) {
            anime = "bomb_cross_5x5";
        } else if (power == 3) {
            anime = "bomb_cross_7x7";
        }
        // The 1.5 value is passed as duration, so the Spine effect is removed after 1.5 s at its
        // prefab scale.
        var go = ShowEffectAndDestroy(path, curPos, duration: scale);
        var ani = go.GetComponent<Spine.Unity.SkeletonAnimation>();
        ani.AnimationState.SetAnimation(0, anime, false);
        // Update(0) applies the new animation's first frame at once.
        ani.Update(0);
    }

    //中型爆破特效
    public void ShowSquareWithSquare(
        int row1, int col1,
        int row2, int col2,
        ElementColor color)
    {
        // None falls back to Blue, so a prefab path always has a color number.
        if (color == ElementColor.None)
        {
            color = ElementColor.Blue;
        }
        var path = "Effects/Particle/explode_square/brick" + (int)color +
                    "_square";
        // Centered between the two cells: rows 2 and 3 at col 4 give (4, 2.5). The arguments are
        // delay 0, duration 1 and scale 1.67.
        Vector3 curPos = new Vector3((col1 + col2) / 2.0f, (row1 + row2) / 2.0f, 0);
        ShowEffectAndDestroy(path, curPos, 0, 1f, 1.67f);
    }

    public void ShowSplashHoneyEffect(int row, int col, int angle)
    {
        // Two copies of the same Spine effect, each living 1.08 s at scale 0.61: this one is
        // mirrored by negating x scale, and both are rotated by angle degrees around z, giving two
        // splashes in opposite directions.
        GameObject prefab2 = ShowEffectAndDestroy("Level/Effect/HoneyExplode", row, col, 0, 1.08f, 0.61f);
        if (prefab2 != null)
        {
            prefab2.ShowSpineAnim("honey_jar_horizontal");
            var localScale = prefab2.transform.localScale;
            localScale.x *= -1;
            prefab2.transform.localScale = localScale;
            prefab2.transform.localRotation = Quaternion.Euler(0, 0, angle);
        }

        GameObject prefab3 = ShowEffectAndDestroy("Level/Effect/HoneyExplode", row, col, 0, 1.08f, 0.61f);
        if (prefab3 != null)
        {
            prefab3.ShowSpineAnim("honey_jar_horizontal");
            prefab3.transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }

    #region shuffle特效
    public void ShowShuffleElim(Vector3 pos)
    {
        var path = "Level/Grid/shuffle_top";
        // Drawn on the AboveGrid sorting layer through the Spine renderer rule in
        // DoShowEffectAndDestroy, at scale 0.6 for 2.5 s.
        ShowEffectAndDestroy(path, pos, 0, 2.5f, 0.6f, null, "AboveGrid");
    }

    public void ShowShuffleHoleElim(Vector3 pos)
    {
        var path = "Effects/Particle/shuffle_bottom/shuffle_bottom";
        // Same layer and scale as ShowShuffleElim but lives 4 s.
        ShowEffectAndDestroy(path, pos, 0f, 4f, 0.6f, null, "AboveGrid");
    }
    #endregion

    #region 物件飞向目标UI

    /// <summary>
    /// 收集的元素飞行
    /// EffectController.Current.ItemFlyToTarget(item, killedObjectTargetIndex, parent, scaleRate: scaleRate);
    /// </summary>
    public void ItemFlyToTarget(
        GameObject item,
        int targetIndex,
        Transform parent, float scaleRate = 1f)
    {
        // Read now so the change notification at the end refers to this target entry.
        var obj = LevelController.Current.level.targets[targetIndex];
        //获取目标ui的位置
        Vector3 targetPos = LevelTopBar.Current.GetRequireTargetPos(targetIndex);

        float duration = 0.8f;
        // Bezier path from the item's world position to the target UI position over 0.8 s, with
        // two control point settings passed to EffectUtil.
        MTBezierTo bzTo = EffectUtil.CreateBesizeAction(
            parent,
            item.transform.position,
            targetPos,
            duration,
            new BesizeControlConfig(30, 50, -0.3f, -0.2f),
            new BesizeControlConfig(30, 40, 0.4f, 0.5f));

        // Moves the Spine renderer to AboveGrid so the item draws over the board while flying.
        var res = item.GetComponentInChildren<Spine.Unity.SkeletonRenderer>();
        if (res != null)
        {
            var renderer = res.gameObject.GetComponentInChildren<Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerName = "AboveGrid";
            }
        }
        // Keeps the world position while changing parent, then sets z to 0.
        item.transform.SetParent(parent, true);
        item.transform.SetPositionZ(0, true);
        // The Bezier move is combined in MTSpawn with a scale to 1.4 times scaleRate over the
        // first 0.4 s and back to 1.1 times over the next 0.4 s; the item is destroyed afterwards.
        item.RunActions(
            new MTSpawn(
                bzTo,
                new MTSequence(
                    new MTScaleTo(duration * 0.5f, 1.4f * scaleRate),
                    new MTScaleTo(duration * 0.5f, 1.1f * scaleRate)
                )
            ),
            new MTDestroy()
        );

        // The duration is passed with the change, 0.8 s, matching the flight time.
        ModelBinder.OnPropChanged(ModelPropKey.LevelTargets.ToString(), new TargetModelChangeInfo(obj), duration);
    }

    // 最外层的收藏物飞到目标UI
    public void CollectionFlyToTargetByAnimCurve(
        GameObject obj,
        int targetIndex,
        bool onPropChanged = true,
        bool scale = true,
        float delayTime = 0f,
        CollectionType colType = CollectionType.None,
        bool poolDestroy = false)
    {
        //获取目标ui的位置
        Vector2 targetPos = LevelTopBar.Current.GetRequireTargetPos(targetIndex);

        var res = obj.GetComponentInChildren<Spine.Unity.SkeletonRenderer>();
        if (res != null)
        {
            var renderer = res.gameObject.GetComponentInChildren<Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerName = "AboveGrid";
            }
        }
        // Reparented under uiEffectsHolder keeping world position; the SortingLayerHelper on that
        // holder is refreshed so the new child gets the holder's sorting.
        obj.transform.SetParent(uiEffectsHolder, true);
        //控制层级
        obj.transform.SetPositionZ(0, true);
        uiEffectsHolder.GetComponent<SortingLayerHelper>().Refresh();
        //收藏物所在位置指向收集目标的方向和距离
        Vector2 difPos = targetPos - new Vector2(obj.transform.position.x, obj.transform.position.y);
        //计算飞行时长
        var percent2 = Mathf.InverseLerp(25, 250, difPos.sqrMagnitude);
        var curveSpeed = Mathf.Lerp(1f, 1.5f, percent2);
        var originalScale = new Vector2(1, 1);
        //缩放值：原图的30%
        if (scale)
        {
            originalScale = new Vector2(0.3f, 0.3f);
        }

        // The scale change to pass in is current minus start scale; with scaling on and a current
        // scale of 1, the delta is 0.7 on each axis.
        float deltaScaleX = obj.transform.localScale.x - originalScale.x;
        float deltaScaleY = obj.transform.localScale.y - originalScale.y;
        var info = new AnimCurveInfo(obj, difPos.x, difPos.y, deltaScaleX, deltaScaleY, curveSpeed);
        info.startScale = originalScale;
        // When the curve ends the object is returned to the pool or destroyed, after delayTime
        // either way.
        info.endCallBack = delegate
        {
            if (poolDestroy)
            {
                AssetUtility.PoolDestroy(obj, delayTime);
            }
            else
            {
                GameObject.Destroy(obj, delayTime);
            }
        };

        var curveName = "CollectionFlyCurve";
        // 为了确保表格和玩具独角兽使用独立的曲线，使用enum对应
        if ((int)colType == (int)CollectionType.ToyUnicorn)
        {
            curveName = "CollectionFlyCurve1";
        }
        //播放飞行动画
        AnimCurveManager.Current.CurveFlyTo(info, curveName);

        // Indexed even when onPropChanged is false, so targetIndex must be a valid index into the
        // level's targets.
        TargetModel tmpModel = LevelController.Current.level.targets[targetIndex];

        if (onPropChanged)
        {
            // First an instant change carrying the object's position as read right after the
            // flight starts, then the target change with curveSpeed passed as its third argument.
            ModelBinder.OnPropChanged(ModelPropKey.LevelTargetsInstantly.ToString(),
                new TargetModelInstantChangeInfo(obj.transform.position), 0);
                    ModelBinder.OnPropChanged(ModelPropKey.LevelTargets.ToString(),
                    new TargetModelChangeInfo(tmpModel),
                    curveSpeed);
        }
    }

    /// <summary>
    /// 物件飞行动画
    /// </summary>
    private float ItemFlyByAnimCurve(
        GameObject item,
        Vector2 targetPos,
        string curveName,
        float destroyDelay = 0f,
        System.Action callBack = null,
        bool poolDestroy = false)
    {
        // Moves the item under the UI holder keeping its world position, then refreshes the
        // holder's sorting, the same setup as for collections.
        item.transform.SetParent(uiEffectsHolder, true);
        item.transform.SetPositionZ(0, true);
        uiEffectsHolder.GetComponent<SortingLayerHelper>().Refresh();

        //物件所在位置指向收集目标的方向和距离
        Vector2 difPos = targetPos - new Vector2(item.transform.position.x, item.transform.position.y);

        // Default speed range is 1 to 1.5; the music balloon adds 0.5 to both ends and umbrella,
        // table, door and lamp add 0.75, giving 1.75 to 2.25. Other names, such as
        // ChandelierFlyCurve, keep the default.
        var startCurveSpeed = 1f;
        var endCurveSpeed = 1.5f;
        //加入音符气球动画速度
        if (curveName == commonCurves[CURVE_MUSIC_BALLOON])
        {
            startCurveSpeed += 0.5f;
            endCurveSpeed += 0.5f;
        }
        else if (curveName == commonCurves[CURVE_UMBRELLA_FLY])
        {
            startCurveSpeed += 0.5f;
            endCurveSpeed += 0.5f;
            startCurveSpeed += 0.25f;
            endCurveSpeed += 0.25f;
        }
        else if (curveName == commonCurves[CURVE_TABLE_FLY])
        {
            startCurveSpeed += 0.5f;
            endCurveSpeed += 0.5f;
            startCurveSpeed += 0.25f;
            endCurveSpeed += 0.25f;
        }
        else if (curveName == commonCurves[CURVE_DOOR_FLY])
        {
            startCurveSpeed += 0.5f;
            endCurveSpeed += 0.5f;
            startCurveSpeed += 0.25f;
            endCurveSpeed += 0.25f;
        }
        else if (curveName == commonCurves[CURVE_LAMP_FLY])
        {
            startCurveSpeed += 0.5f;
            endCurveSpeed += 0.5f;
            startCurveSpeed += 0.25f;
            endCurveSpeed += 0.25f;
        }
        //计算飞行时长
        var percent2 = Mathf.InverseLerp(25, 250, difPos.sqrMagnitude);
        var curveSpeed = Mathf.Lerp(startCurveSpeed, endCurveSpeed, percent2);

        // The item's own current scale is passed as the scale change.
        var info = new AnimCurveInfo(
            item, difPos.x, difPos.y,
            item.transform.localScale.x,
            item.transform.localScale.y,
            curveSpeed);
        info.fadeOutTimePercentage = 0;

        // Removal runs before callBack, so by the time the callback runs the item has been
        // destroyed or returned to the pool, possibly after destroyDelay.
        info.endCallBack = delegate ()
        {
            if (poolDestroy)
            {
                AssetUtility.PoolDestroy(item, destroyDelay);
            }
            else
            {
                GameObject.Destroy(item, destroyDelay);
            }
            // 回调传入
            if (callBack != null)
            {
                callBack();
            }
        };
        // The computed speed is returned so callers can pass it on with their target
        // notifications.
        AnimCurveManager.Current.CurveFlyTo(info, curveName);

        return curveSpeed;
    }

    // 退场元素飞行
    public void ExitElementFlyToTargetByCurve(
        GameObject item,
        int targetIndex,
        float destroyDelay = 0f,
        bool inform = true)
    {
        // Fetched before the flight starts; targetIndex must be valid even when inform is false.
        TargetModel tmpModel = LevelController.Current.level.targets[targetIndex];
        //获取目标ui的位置
        Vector2 targetPos = LevelTopBar.Current.GetRequireTargetPos(targetIndex);
        targetPos = new Vector2(targetPos.x, targetPos.y);

        // ChandelierFlyCurve is not in commonCurves, so this flight uses the default 1 to 1.5
        // speed range.
        var speed = ItemFlyByAnimCurve(item, targetPos, "ChandelierFlyCurve", destroyDelay);

        if (inform)
        {
            ModelBinder.OnPropChanged(ModelPropKey.LevelTargetsInstantly.ToString(),
                new TargetModelInstantChangeInfo(item.transform.position), 0);
            ModelBinder.OnPropChanged(ModelPropKey.LevelTargets.ToString(), new TargetModelChangeInfo(tmpModel), speed);
        }
    }

    /// <summary>
    /// 道具飞向目标点
    /// </summary>
    public void ItemFlyToTargetByAnimCurve(
        GameObject item,
        int targetIndex,
        bool moves = false,
        float destroyDelay = 0,
        int curveIndex = CURVE_ITEM_FLY,
        System.Action callBack = null,
        bool inform = true,
        bool poolDestory = false)
    {
        // Indexed even when moves is true and the item flies to the moves panel instead, so
        // targetIndex must still be a valid index.
        TargetModel tmpModel = LevelController.Current.level.targets[targetIndex];

        //收集目标ui的位置
        Vector2 targetPos;

        if (moves)
        {
            targetPos = LevelTopBar.Current.GetMovesPanelPos();
        }
        else
        {
            targetPos = LevelTopBar.Current.GetRequireTargetPos(targetIndex);
        }

        // curveIndex picks from commonCurves through the CURVE_ constants; the destroy delay,
        // callback and pool choice are passed through unchanged.
        var curveSpeed = ItemFlyByAnimCurve(
            item, targetPos, commonCurves[curveIndex], destroyDelay, callBack, poolDestory);

        if (inform)
        {
            ModelBinder.OnPropChanged(
                ModelPropKey.LevelTargetsInstantly.ToString(),
                new TargetModelInstantChangeInfo(item.transform.position),
                0);
            ModelBinder.OnPropChanged(
                ModelPropKey.LevelTargets.ToString(),
                new TargetModelChangeInfo(tmpModel),
                curveSpeed);
        }
    }

    #endregion

    public void RequireFlyDisposeElim(Vector3 targetPos, float scaleTo = 1)
    {
        // The given point is a world position; it is converted into gridEffectsHolder's local
        // space and flattened to z 0 before the cloud effect, which lives 5 s at scaleTo, is
        // shown.
        targetPos = gridEffectsHolder.InverseTransformPoint(targetPos);

        targetPos.z = 0;
        var path = "Effects/Particle/cloud/cloud";
        ShowEffectAndDestroy(path, targetPos, 0f, 5f, scaleTo);
    }

    #region 伞的特效

    public void UmbrellaSideElimParticleFly(Vector2 start, Vector2 end, ElementColor color)
    {
        var path = "Effects/Particle/Umbrella/Umbrella_strike_flying";
        var flyParticle = AssetUtility.InstantiatePrefab(path, true, true);
        // start and end are local to gridEffectsHolder, since localPosition is set after
        // parenting.
        flyParticle.transform.SetParent(this.gridEffectsHolder);
        flyParticle.transform.localPosition = start;
        // The prefab must have a child 0 with its own child 0, each with a ParticleSystem, or
        // GetChild and the color call fail.
        SetUmbrellaParticleColor(flyParticle.transform.GetChild(0), color);
        SetUmbrellaParticleColor(flyParticle.transform.GetChild(0).GetChild(0), color);

        // 小羽毛飞行时间0.45f，碰到目标点后扩散
        var flyTime = 0.45f;

        // Moves 0.45 s to end, spawns the arrival effect there for 2.5 s, then waits 0.2 s before
        // removing the flying particle.
        flyParticle.RunActions(
            new MTMoveTo(flyTime, end),
            new MTCallFunc(delegate
            {
                var path1 = "Effects/Particle/Umbrella/Umbrella_strike_arrived";
                var effect1 = AssetUtility.InstantiatePrefab(path1, true, true);
                effect1.transform.SetParent(this.gridEffectsHolder);
                effect1.transform.localPosition = end;
                // The arrival prefab must have a particle at child 0, child 1; only that one is
                // tinted.
                var particle2 = effect1.transform.GetChild(0).GetChild(1);
                SetUmbrellaParticleColor(particle2, color);
                effect1.RunActions(new MTDelayTime(2.5f), new MTDestroy());
            }),
            new MTDelayTime(0.2f),
                        new MTDestroy()
        );
    }

    private void SetUmbrellaParticleColor(Transform obj, ElementColor color)
    {
        // 初始化变量
        var particle = obj.GetComponent<ParticleSystem>();
        float colorR = 0;
        float colorG = 0;
        float colorB = 0;
        // Colors are given as 0 to 255 channel values; a color not listed leaves all three at 0,
        // so the particle starts black.
        switch (color)
        {
            case ElementColor.Purple:
                colorR = 148; colorG = 83; colorB = 187;
                break;
            case ElementColor.Pink:
                colorR = 218; colorG = 57; colorB = 132;
                break;
            case ElementColor.Blue:
                colorR = 27; colorG = 162; colorB = 227;
                break;
            case ElementColor.Green:
                colorR = 110; colorG = 198; colorB = 33;
                break;
            case ElementColor.Yellow:
                colorR = 255; colorG = 224; colorB = 0;
                break;
            case ElementColor.Brown:
                colorR = 255; colorG = 123; colorB = 0;
                break;
            case ElementColor.Red:
                colorR = 240; colorG = 40; colorB = 30;
                break;
            default:
                break;
        }
        var mainModule= particle.main;
        // Each channel is divided by 255, so Blue (27, 162, 227) becomes about (0.106, 0.635,
        // 0.890), with alpha 1 from the three-argument Color constructor.
        mainModule.startColor = new Color(colorR / 255, colorG / 255, colorB / 255);
    }

    #endregion


    #region Progress UI劈砍飞行
    // 将劈砍后的icon飞向进度菜单
    public void ProgressIconCurveFly(Vector2 end, Vector2 start, Action<int> callback, int progress)
    {
        var prefab = "Effects/Particle/progressUI/progress_flying_hua";
        var flyParticle = AssetUtility.InstantiatePrefab(prefab, true, true);
        // Parented through Current rather than this, so the static instance must be set.
        flyParticle.transform.SetParent(Current.uiEffectsHolder);
        flyParticle.transform.position = start;
        // 目标位置x坐标不动，y坐标-0.5后的局部坐标
        var endPos = flyParticle.transform.parent.InverseTransformPoint(end);
        endPos = new Vector3(endPos.x, endPos.y - 0.5f, endPos.z);
        // The offset is taken from the particle's local position after start was applied, so both
        // ends are in the same space.
        Vector2 diff = endPos - flyParticle.transform.localPosition;

        // 固定速度为5（等于translation2的速度）
        float speed = 5f;
        // The last argument is distance divided by 5, so a 10-unit offset passes 2; the scale
        // change is 0.
        var info = new AnimCurveInfo(flyParticle, diff.x, diff.y,
            0, 0, diff.magnitude / speed);
        info.startScale = flyParticle.transform.localScale;
        // 结束时回收对象并回调
        info.endCallBack = delegate ()
        {
            ObjectPool.PoolDestroy(flyParticle, 0.5f);
            callback(progress);
        };
        var curveName = "Plus5FlyCurve";
        AnimCurveManager.Current.CurveFlyTo(info, curveName);
    }
    #endregion

    /// <summary>
    /// TrailRenderer.Clear drops the points a trail already holds, so a reused or just-moved effect
    /// does not draw a line from its earlier position.
    /// </summary>
    public static void TrailRendererBugFix(GameObject effectObj)
    {
        if (effectObj == null)
        {
            return;
        }
        TrailRenderer[] trailRenderers = effectObj.GetComponentsInChildren<TrailRenderer>();
        // GetComponentsInChildren gives an empty array when none exist, so the loop simply does
        // nothing then.
        if (trailRenderers != null && trailRenderers.Length > 0)
        {
            foreach (var item in trailRenderers)
            {
                item.Clear();
            }
        }
    }
    /// <summary>
    /// 活动的关卡中消除炸弹有收集的特效
    /// </summary> 
    /// <param name="view"></param>
    public void ShowCollectBombEffetForActivity(Element view)
    {
        // Nothing is shown unless the balloon daily event wants awards shown in the level.
        if (!ActivityManager.Instance.GetIsShowAwardsInLevel(ActivityType.DailyEvent_Balloon))
        {
            return;
        }
        var path = "Effects/Particle/activity/activity_bomb";
        // Parented to the element view at z -0.1, just in front of it, and lives 1.5 s at scale 1.
        var pos = new Vector3(0, 0, -0.1f);
        ShowEffectAndDestroy(path, pos, 0f, 1.5f, 1.0f, view.transform);
    }
}
