using System;

public class ObstacleDisappearCmd : BaseCommand
{
    private ObstacleModel _obstacle;

    public ObstacleDisappearCmd(ObstacleModel obstacle)
        : base()
    {
        _obstacle = obstacle;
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
