using System;

public class SplashHoneyCmd : BaseCommand
{
    private ElementModel _honeyJar;

    public SplashHoneyCmd(ElementModel honeyJar)
        : base()
    {
        _honeyJar = honeyJar;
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
