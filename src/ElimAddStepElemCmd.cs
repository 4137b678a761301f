/*
 * Removes an element that adds moves. On its first Update it launches a flying copy of the element
 * toward a target and finishes straight away. Done adds the element's subType to the level's move
 * count, except during JammingTime. After a 0.84s delay the copy flies along an animation curve,
 * trailed by a second particle. UpdateMoveDisplay is passed in as the copy's fly callback. That
 * callback only runs after the delay, while Done runs in the same Update, so the event it raises
 * carries a move count that already includes the bonus.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Actions;

/// <summary>
/// 消除加步数棋子
/// </summary>
public class ElimAddStepElemCmd : ElimElementCmd
{
    public ElimAddStepElemCmd(ElementModel elem)
        : base(elem, -1)
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update(float deltaTime)
    {
        StartFly();
        Done();
    }

    void StartFly()
    {
        var grid = LevelController.Current.currGridView;
        var elemView = grid.GetElement(_element);
        var flyView = AssetUtility.CreateElement(_element, false).gameObject;
        // The copy is parked far off screen while its animation is set up. It is moved to the real
        // element's position afterwards.
        flyView.transform.position = new Vector3(-9999, -9999, 0);

        var startPos = elemView.transform.position;

        var flySkeleton = flyView.gameObject.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        flySkeleton.state.SetAnimation(0, "AddStep_show", false);

        var DELAY = 0.84f;  //wait for show out anim divided by base speed

        var effectController = EffectController.Current;
        effectController.ShowEffectAndDestroy(
           "Effects/Particle/target/target_flying",
           new Vector2(_element.col, _element.row),
           0f, 2f, 1f, null, null, 12345f
       );

        flyView.transform.position = startPos;
        // The copy is reparented into the UI effects holder while keeping its world position. Its
        // local z is then zeroed, and the holder's sorting is refreshed so the copy draws at the
        // right depth.
        flyView.transform.SetParent(effectController.uiEffectsHolder, true);
        flyView.transform.localPosition = new Vector3(flyView.transform.localPosition.x, flyView.transform.localPosition.y, 0);
        effectController.uiEffectsHolder.GetComponent<SortingLayerHelper>().Refresh();

        flyView.RunActions(
            new MTDelayTime(DELAY),
            new MTCallFunc(() =>
            {
                effectController.ItemFlyToTargetByAnimCurve(flyView, 0, true, 0f, 1, UpdateMoveDisplay, false, false);
                var effect2 = AssetUtility.InstantiatePrefab("Effects/Particle/target/target_flying2", true, true, true);
                effect2.transform.SetParent(flyView.transform.parent);
                effect2.transform.localPosition = flyView.transform.localPosition;
                // This trail uses the same flight call as the copy, but with 1f instead of 0f as
                // its fourth argument and no callback.
                effectController.ItemFlyToTargetByAnimCurve(effect2, 0, true, 1f, 1, null, false, true);
            })
        );
    }


    /// <summary>
    /// Update extra move display
    /// </summary>
    void UpdateMoveDisplay()
    {
        QuabeRex.EventManager.ExecuteEvent(LevelTopBar.MOVES_START_UPDATE, LevelController.Current.level.moves);
    }

    protected override void Done()
    {
        if (LevelController.Current.PlayStep != LevelPlayStep.JammingTime)
        {
            // The element's subType is used directly as the number of moves to add.
            var step = _element.subType;
            LevelController.Current.level.moves += step;
        }
        base.Done();
    }
}
