using System;

public class RingNextTelephoneCmd : BaseCommand
{
    public RingNextTelephoneCmd()
        : base()
    {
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
