using System;

public class CameraMoveCmd : BaseCommand
{
    private GridCameraPointConfig[] _points;

    public CameraMoveCmd(GridCameraPointConfig[] points)
        : base()
    {
        _points = points;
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
