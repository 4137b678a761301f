using System;

/// <summary>
/// Collects a jelly into the lawnmower of the same colour.
/// </summary>
public class CollectJellyForLawnmower : BaseCommand
{
    private ElementModel _jelly;
    private ElementModel _lawnmower;

    public CollectJellyForLawnmower(ElementModel jelly, ElementModel lawnmower)
        : base()
    {
        _jelly = jelly;
        _lawnmower = lawnmower;
    }

    public override void Start()
    {
        base.Start();
        throw new NotImplementedException();
    }
}
