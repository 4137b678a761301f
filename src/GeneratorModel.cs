using System;

/// <summary>
/// An old-style element generator of a level seed (used when no item generator manager is set).
/// </summary>
public class GeneratorModel
{
    private GeneratorConfig _conf;

    public GeneratorModel(GeneratorConfig conf)
    {
        _conf = conf;
    }

    public int generatorId
    {
        get { return _conf.generatorId; }
    }

    public bool isGift()
    {
        return _conf.isGift;
    }

    public ElementModel GenerateElement()
    {
        throw new NotImplementedException();
    }

    public void AddExtraCorlor()
    {
        throw new NotImplementedException();
    }

    public void AverageJellyColor()
    {
        throw new NotImplementedException();
    }
}
