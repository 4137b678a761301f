/// <summary>
/// Shows one hit on an obstacle (the engine has already taken its hp): the break animation, the
/// flight to its target slot when it counts, and, once it is gone, opens its cell.
/// </summary>
public class BreakObstacleCmd : BaseCommand
{
    private const float RECV_DELAY = 0.334f;

    private ObstacleModel _obstacle;
    private int _targetIndex;

    public BreakObstacleCmd(ObstacleModel obstacle, int targetIndex)
        : base()
    {
        _obstacle = obstacle;
        _targetIndex = targetIndex;
    }

    public override void Start()
    {
        base.Start();
        Obstacle view = LevelController.Current.currGridView.GetObstacle(_obstacle);
        if (view != null)
        {
            if (_targetIndex >= 0)
            {
                view.ShowCollectAnim(_targetIndex);
            }
            view.OnHPChange();
        }
        if (_obstacle.isDead)
        {
            Engine.Instance.SetCellRecvDelayTime(_obstacle.range, RECV_DELAY);
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
