using System;

public class ElimSquareMagicMirrorCmd : BaseCommand
{
    private MatchInfo _info;

    public ElimSquareMagicMirrorCmd(MatchInfo info)
        : base()
    {
        _info = info;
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
