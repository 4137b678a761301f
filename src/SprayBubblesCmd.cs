/*
 * Fires one bubble obstacle from a nozzle to each target cell. Start creates each obstacle model
 * at its target position but places the view at the nozzle, a tenth scale, under the effects
 * holder. It eases the view to the cell while scaling it up. OnFlyDone then assigns the model to
 * the cell, hands the view to the grid and counts the landing. Update ends the command 0.4 seconds
 * after every bubble has landed.
 */
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class SprayBubblesCmd : BaseCommand
{
    public SprayBubblesCmd(ElementModel nozzle, CellModel[] targetCells)
    {
        _nozzle = nozzle;
        _targetCells = targetCells;
    }

    public override void Start()
    {
        base.Start();
        _doneCount = 0;
        _timeCount = 0f;

        // Views are placed with column as x and row as y; the nozzle point is half a cell above
        // the nozzle element.
        Vector3 nozzlePos = new Vector3(_nozzle.col, _nozzle.row + 0.5f, 0f);
        Vector3 initScale = new Vector3(0.1f, 0.1f, 1f);
        for (int i = 0, imax = _targetCells.Length; i < imax; i++)
        {
            CellModel cell = _targetCells[i];
            ObstacleModel obsModel = ObstacleModel.CreateBubble();
            obsModel.SetPosition(cell.row, cell.col);
            Obstacle obs = AssetUtility.CreateObstacle(obsModel, false);
            Transform obsTrans = obs.transform;
            obsTrans.localScale = initScale;
            obsTrans.localPosition = nozzlePos;
            TransformUtil.AddChild(EffectController.Current.gridEffectsHolder, obsTrans, false);

            Vector3 targetPos = new Vector3(cell.col, cell.row, 0f);
            // The flight lasts 0.2 seconds per unit of distance. A nozzle at row 2, col 3 aimed at
            // cell (5, 3) starts at (3, 2.5), travels 2.5 units and takes 0.5 seconds, with
            // scaling capped at 0.3 seconds.
            float time = Vector3.Distance(targetPos, nozzlePos) * 0.2f;
            float scaleTime = Mathf.Min(0.3f, time);
            obs.RunActions(new MTSpawn(new MTEaseExponentialOut(new MTMoveTo(time, targetPos)),
                                        new MTScaleTo(scaleTime, 1f)),
                            new MTCallFuncO(OnFlyDone, obs));
            EffectController.Current.ShowEffectAndDestroy("Effects/Particle/Bubble/bubble_flying_far", 0, 0, 0f, time, 1f, obs.transform);
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // With an empty target array the counts already match, so the command ends after the
        // 0.4-second wait alone.
        if (_doneCount == _targetCells.Length)
        {
            _timeCount += deltaTime;
            if (_timeCount >= 0.4f)
            {
                Done();
            }
        }
    }

    protected override void Done()
    {
        base.Done();
    }

    private void OnFlyDone(object obj)
    {
        GridModel gridModel = LevelController.Current.level.currentGrid;
        Grid grid = LevelController.Current.currGridView;
        Obstacle obs = (Obstacle)obj;
        ObstacleModel obsModel = obs.obstacle;
        // The cell is looked up from the position set on the model in Start, so each callback
        // attaches its own bubble.
        CellModel cell = gridModel.GetCellAt(obsModel.row, obsModel.col);
        cell.obstacle = obsModel;
        grid.AddItem(obs);
        obs.ShowAnim("bubble_encase", false);

        _doneCount++;
    }

    private ElementModel _nozzle;
    private CellModel[] _targetCells;
    private int _doneCount;
    private float _timeCount;
}
