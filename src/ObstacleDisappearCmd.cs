/// <summary>
/// Removes the view of an obstacle that the engine took off its cell (a bubble that breaks) and
/// opens the cell.
/// </summary>
public class ObstacleDisappearCmd : BaseCommand
{
    private const float RECV_DELAY = 0.334f;

    private ObstacleModel _obstacle;

    public ObstacleDisappearCmd(ObstacleModel obstacle)
        : base()
    {
        _obstacle = obstacle;
    }

    public override void Start()
    {
        base.Start();
        Obstacle view = LevelController.Current.currGridView.GetObstacle(_obstacle);
        if (view != null)
        {
            if (_obstacle.type == ObstacleType.Bubble)
            {
                view.ShowDisappearAnim();
            }
            else
            {
                view.OnHPChange();
            }
        }
        Engine.Instance.SetCellRecvDelayTime(_obstacle.range, RECV_DELAY);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
