/*
 * Pick first asks the multi-drop mode for a prototype. Only when that gives none does it build a
 * candidate list from Weights, drop capped prototypes through IsCapped, scale down the weights of
 * those already on the board, and pass the list to the base class's PickByWeight. Whatever comes
 * back from either path is tallied in _roundCounts. IsCapped reads that tally for the round cap,
 * and Setup clears it when a swap starts a new round. The cap tables and the reduction table are
 * only read here.
 */
using System.Collections.Generic;

/// <summary>
/// The generator's everyday drop: always met, lowest priority. Picks by the generator's own
/// weights (mode 0 replaces the shared ones, any other mode adds to them) or the shared ones,
/// leaving out prototypes at their board, round or total cap; a prototype already on the board
/// has its weight scaled by its reduction rate. While the multi-drop mode is active it repeats
/// its last jelly.
/// </summary>
public class GenerateConditionDefault : GenerateConditionBase
{
    private Dictionary<ElementPrototype, int> _maxLimitData;
    private Dictionary<ElementPrototype, int> _maxRoundData;
    private Dictionary<ElementPrototype, int> _maxTotalData;
    private Dictionary<ElementPrototype, float> _reductionRate;
    private MultiDropMode _multiDropMode;
    private GeneratorWeightedItems _generatorWeights;
    /// <summary>
    /// Picks since the last swap-based Setup, kept under CountedEp when a prototype has one and
    /// under the prototype itself otherwise.
    /// </summary>
    private Dictionary<ElementPrototype, int> _roundCounts = new Dictionary<ElementPrototype, int>();

    public GenerateConditionDefault(
        ElementPrototypeHelper epHelper,
        Dictionary<ElementPrototype, int> maxLimitData,
        Dictionary<ElementPrototype, int> maxRoundData,
        Dictionary<ElementPrototype, int> maxTotalData,
        Dictionary<ElementPrototype, float> reductionRate,
        WeightedItems weightedItems,
        ItemGenerateCounter counter,
        MultiDropMode multiDropMode,
        GeneratorWeightedItems generatorWeights)
        : base(epHelper, counter, weightedItems)
    {
        _maxLimitData = maxLimitData;
        _maxRoundData = maxRoundData;
        _maxTotalData = maxTotalData;
        _reductionRate = reductionRate;
        _multiDropMode = multiDropMode;
        _generatorWeights = generatorWeights;
    }

    public override bool Setup(bool startDone, bool basedOnSwap)
    {
        if (basedOnSwap)
        {
            // A setup caused by a swap starts a new round, so the round tally restarts from zero
            // before the base setup runs.
            _roundCounts.Clear();
        }
        return base.Setup(startDone, basedOnSwap);
    }

    public override bool IsConditionMet()
    {
        return true;
    }

    public override int GetPriority()
    {
        return 0;
    }

    protected override ElementPrototype Pick(GridPosition pos)
    {
        // With no multi-drop mode, or when it returns null, the weighted pick below runs.
        ElementPrototype ep = _multiDropMode != null ? _multiDropMode.TryGetElementPrototype(this) : null;
        if (ep == null)
        {
            List<KeyValuePair<ElementPrototype, int>> weights = new List<KeyValuePair<ElementPrototype, int>>();
            foreach (var pair in Weights())
            {
                if (IsCapped(pair.Key))
                {
                    continue;
                }
                float rate;
                int weight = pair.Value;
                // The reduction applies only while at least one is on the board, and the cast
                // truncates: weight 10 with rate 0.55 becomes 5.
                if (_reductionRate.TryGetValue(pair.Key, out rate) && CountOnBoard(pair.Key) > 0)
                {
                    weight = (int)(weight * rate);
                }
                weights.Add(new KeyValuePair<ElementPrototype, int>(pair.Key, weight));
            }
            // Capped prototypes never enter the list, so when every prototype is capped
            // PickByWeight receives an empty list.
            ep = PickByWeight(weights);
            if (ep != null && _multiDropMode != null)
            {
                // Only freshly weighted picks are registered; a prototype that came from the
                // multi-drop mode is not registered again.
                _multiDropMode.RegisterElementPrototype(this, ep);
            }
        }
        if (ep != null)
        {
            // Prototypes that share a CountedEp share one round tally.
            ElementPrototype key = ep.CountedEp ?? ep;
            int count;
            _roundCounts.TryGetValue(key, out count);
            _roundCounts[key] = count + 1;
        }
        return ep;
    }

    /// <summary>
    /// Without generator weights the shared list itself is returned, not a copy. Mode 0 copies the
    /// generator's table alone; any other mode merges both, e.g. generator A:3 with shared A:5, B:2
    /// gives A:8, B:2.
    /// </summary>
    private List<KeyValuePair<ElementPrototype, int>> Weights()
    {
        if (_generatorWeights == null)
        {
            return _weightedItems.elemWeights;
        }
        if (_generatorWeights.Mode == 0)
        {
            return new List<KeyValuePair<ElementPrototype, int>>(_generatorWeights.Weights);
        }
        // Summing into a new dictionary leaves the generator's own table unchanged.
        Dictionary<ElementPrototype, int> sum = new Dictionary<ElementPrototype, int>(_generatorWeights.Weights);
        foreach (var pair in _weightedItems.elemWeights)
        {
            int w;
            sum.TryGetValue(pair.Key, out w);
            sum[pair.Key] = w + pair.Value;
        }
        return new List<KeyValuePair<ElementPrototype, int>>(sum);
    }

    /// <summary>
    /// A table without an entry for the prototype sets no cap, and a prototype not picked yet this
    /// round passes the round check. Example: a board cap of 2 with 2 already on the board means
    /// capped.
    /// </summary>
    private bool IsCapped(ElementPrototype ep)
    {
        int cap;
        if (_maxLimitData.TryGetValue(ep, out cap) && CountOnBoard(ep) >= cap)
        {
            return true;
        }
        int count;
        if (_maxRoundData.TryGetValue(ep, out cap) && _roundCounts.TryGetValue(ep, out count) && count >= cap)
        {
            return true;
        }
        return _maxTotalData.TryGetValue(ep, out cap) && SpawnCount(ep) >= cap;
    }

    /// <summary>
    /// When the helper lists spawnable members, the total cap counts spawns of all of them, e.g.
    /// members spawned 3 and 4 times give 7; otherwise only the prototype's own spawns count.
    /// </summary>
    private int SpawnCount(ElementPrototype ep)
    {
        List<ElementPrototype> members = _epHelper.GetSpawnablePrototypes(ep);
        if (members == null)
        {
            return _counter.GetSpawnCount(ep);
        }
        int count = 0;
        foreach (ElementPrototype member in members)
        {
            count += _counter.GetSpawnCount(member);
        }
        return count;
    }
}
