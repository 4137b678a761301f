/// <summary>
/// An old-style element generator of a level seed (used when no item generator manager is set).
/// Without a loop it picks its elements by weight; with loopRound > 0 it gives elements[0],
/// elements[1]... in order and, from loopRound on, repeats elements[loopStart..loopRound - 1].
/// Colour weight i is the weight of ElementColor i + 1.
/// </summary>
public class GeneratorModel
{
    private const int JELLY_COLORS = 7;

    private GeneratorConfig _conf;
    private int _generated;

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
        GeneratorElementConfig[] elements = _conf.elements;
        if (elements == null || elements.Length == 0)
        {
            return null;
        }
        GeneratorElementConfig conf;
        if (_conf.loopRound > 0)
        {
            int index = _generated;
            if (index >= _conf.loopRound)
            {
                int loopLength = System.Math.Max(1, _conf.loopRound - _conf.loopStart);
                index = _conf.loopStart + (index - _conf.loopStart) % loopLength;
            }
            conf = elements[System.Math.Min(index, elements.Length - 1)];
        }
        else
        {
            int[] weights = new int[elements.Length];
            for (int i = 0; i < elements.Length; i++)
            {
                weights[i] = elements[i].weight;
            }
            conf = UnMatch.BfsDyeNode.RandomByWeight(elements, weights);
            if (conf == null)
            {
                conf = elements[0];
            }
        }
        _generated++;

        ElementColor color = ElementColor.None;
        if (conf.colorWeights != null && (conf.type == ElementType.Jelly || conf.type == ElementType.MarkedJelly
            || (conf.type == ElementType.Bomb && conf.subType != (int)BombType.Color)))
        {
            ElementColor[] colors = new ElementColor[conf.colorWeights.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = (ElementColor)(i + 1);
            }
            color = UnMatch.BfsDyeNode.RandomByWeight(colors, conf.colorWeights);
        }
        return new ElementModel(conf.type, conf.subType, color, GameConfig.GetMaxHP(conf.type, conf.subType));
    }

    /// <summary>
    /// Each element's colours gain the first plain jelly colour it does not drop yet, at the
    /// weight of its heaviest colour.
    /// </summary>
    public void AddExtraCorlor()
    {
        ForEachColorWeights(weights =>
        {
            int max = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                max = System.Math.Max(max, weights[i]);
            }
            for (int i = 0; i < weights.Length && i < JELLY_COLORS; i++)
            {
                if (weights[i] == 0)
                {
                    weights[i] = System.Math.Max(1, max);
                    return;
                }
            }
        });
    }

    /// <summary>
    /// Every colour an element drops gets the same weight, the mean of its weights.
    /// </summary>
    public void AverageJellyColor()
    {
        ForEachColorWeights(weights =>
        {
            int sum = 0;
            int count = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] > 0)
                {
                    sum += weights[i];
                    count++;
                }
            }
            if (count == 0)
            {
                return;
            }
            int mean = System.Math.Max(1, sum / count);
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] > 0)
                {
                    weights[i] = mean;
                }
            }
        });
    }

    private void ForEachColorWeights(System.Action<int[]> action)
    {
        if (_conf.elements == null)
        {
            return;
        }
        for (int i = 0; i < _conf.elements.Length; i++)
        {
            if (_conf.elements[i].colorWeights != null)
            {
                action(_conf.elements[i].colorWeights);
            }
        }
    }
}
