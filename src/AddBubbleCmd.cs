using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Actions;

/// <summary>
/// A bubble nozzle at the board's edge blows one bubble obstacle onto the cell in front of it. The
/// bubble joins the cell when it lands, and the command ends 0.2 s later.
/// </summary>
public class AddBubbleCmd : BaseCommand
{
    private const float FLY_TIME = 0.3f;
    private const float AFTER_TIME = 0.2f;

    private CellModel _cell;
    private OutBubbleNozzleModel _nozzle;
    private bool _landed;
    private float _timeCount;

    public AddBubbleCmd(CellModel cell, OutBubbleNozzleModel nozzle)
        : base()
    {
        _cell = cell;
        _nozzle = nozzle;
    }

    public override void Start()
    {
        base.Start();
        ObstacleModel bubble = ObstacleModel.CreateBubble();
        bubble.SetPosition(_cell.row, _cell.col);
        Obstacle view = AssetUtility.CreateObstacle(bubble, false);
        view.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        view.transform.localPosition = new Vector3(_nozzle.col, _nozzle.row, 0f);
        TransformUtil.AddChild(EffectController.Current.gridEffectsHolder, view.transform, false);
        view.RunActions(
            new MTSpawn(new MTMoveTo(FLY_TIME, new Vector3(_cell.col, _cell.row, 0f)), new MTScaleTo(FLY_TIME, 1f)),
            new MTCallFuncO(OnLanded, view));
    }

    private void OnLanded(object obj)
    {
        Obstacle view = (Obstacle)obj;
        _cell.obstacle = view.obstacle;
        LevelController.Current.currGridView.AddItem(view);
        view.ShowAnim("bubble_encase", false);
        _landed = true;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (_landed)
        {
            _timeCount += deltaTime;
            if (_timeCount >= AFTER_TIME)
            {
                Done();
            }
        }
    }
}
