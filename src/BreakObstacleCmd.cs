using System;

public class BreakObstacleCmd : BaseCommand
{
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
        throw new NotImplementedException();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }
}
