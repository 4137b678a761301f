/*
 * Init turns a weight table keyed by element configs into one keyed by shared prototypes and
 * stores the mode beside it; generator conditions then read Mode and Weights. Each Init call
 * replaces the previous table.
 */
using System.Collections.Generic;

/// <summary>
/// A generator's own element weights, overriding the level's shared ones.
/// </summary>
public class GeneratorWeightedItems
{
    private int _mode;
    private Dictionary<ElementPrototype, int> _weights = new Dictionary<ElementPrototype, int>();

    public GeneratorWeightedItems()
    {
    }

    public int Mode
    {
        get { return _mode; }
    }

    public Dictionary<ElementPrototype, int> Weights
    {
        get { return _weights; }
    }

    public void Init(int mode, Dictionary<ElementConfig, int> weights, ElementPrototypeHelper epHelper)
    {
        _mode = mode;
        _weights.Clear();
        // Configs that resolve to the same shared prototype add up, e.g. weights 4 and 6 give 10.
        foreach (var pair in weights)
        {
            ElementPrototype ep = epHelper.GetSharedPrototype(pair.Key);
            int current;
            _weights.TryGetValue(ep, out current);
            _weights[ep] = current + pair.Value;
        }
    }
}
