using System.Collections.Generic;

/// <summary>
/// What the generate conditions share: turning a group prototype (a colour-less jelly, say) into
/// one that can spawn, picking by weight, counting a prototype on the current board, and the
/// per-round and total spawn counts (a round starts at each Setup based on a swap).
/// </summary>
public abstract class GenerateConditionBase : IGenerateCondition
{
    protected ElementPrototypeHelper _epHelper;
    protected ItemGenerateCounter _counter;
    protected WeightedItems _weightedItems;
    protected int _spawnedThisRound;
    protected int _spawnedTotal;

    protected GenerateConditionBase(ElementPrototypeHelper epHelper, ItemGenerateCounter counter, WeightedItems weightedItems)
    {
        _epHelper = epHelper;
        _counter = counter;
        _weightedItems = weightedItems;
    }

    public virtual bool Setup(bool startDone, bool basedOnSwap)
    {
        if (basedOnSwap)
        {
            _spawnedThisRound = 0;
        }
        return true;
    }

    public abstract bool IsConditionMet();

    public ElementPrototype GenerateElementPrototype(GridPosition pos)
    {
        ElementPrototype ep = Pick(pos);
        if (ep != null)
        {
            _spawnedThisRound++;
            _spawnedTotal++;
        }
        return ep;
    }

    protected abstract ElementPrototype Pick(GridPosition pos);

    public abstract int GetPriority();

    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// A group prototype becomes one of its members, chosen by the shared colour weights.
    /// </summary>
    protected ElementPrototype Spawnable(ElementPrototype ep)
    {
        if (ep == null || !ep.IsNotSpawnable)
        {
            return ep;
        }
        List<ElementPrototype> members = _epHelper.GetSpawnablePrototypes(ep);
        if (members == null || members.Count == 0)
        {
            return null;
        }
        Dictionary<ElementColor, int> colorWeights = _weightedItems != null ? _weightedItems.GetJellyColorWeights() : null;
        int[] weights = new int[members.Count];
        for (int i = 0; i < members.Count; i++)
        {
            int w;
            weights[i] = colorWeights != null && colorWeights.TryGetValue(members[i].Color, out w) && w > 0 ? w : 1;
        }
        return UnMatch.BfsDyeNode.RandomByWeight(members.ToArray(), weights);
    }

    protected ElementPrototype PickByWeight(List<KeyValuePair<ElementPrototype, int>> weights)
    {
        if (weights == null || weights.Count == 0)
        {
            return null;
        }
        ElementPrototype[] items = new ElementPrototype[weights.Count];
        int[] values = new int[weights.Count];
        for (int i = 0; i < weights.Count; i++)
        {
            items[i] = weights[i].Key;
            values[i] = System.Math.Max(0, weights[i].Value);
        }
        return Spawnable(UnMatch.BfsDyeNode.RandomByWeight(items, values));
    }

    /// <summary>
    /// Pieces of the prototype on the current board; a group prototype counts all its members.
    /// </summary>
    protected static int CountOnBoard(ElementPrototype ep)
    {
        if (ep == null || LevelController.Current == null || LevelController.Current.level == null
            || LevelController.Current.level.currentGrid == null)
        {
            return 0;
        }
        int count = 0;
        foreach (List<CellModel> row in LevelController.Current.level.currentGrid.cells)
        {
            foreach (CellModel cell in row)
            {
                if (cell == null || cell.element == null || cell.HasBigElementCellAndNotAnchor())
                {
                    continue;
                }
                ElementModel e = cell.element;
                bool same = ep.IsNotSpawnable
                    ? e.type == ep.Type && (ep.Type != ElementType.MusicNote || e.subType != 0) && (ep.Type == ElementType.MusicNote || e.subType == ep.SubType)
                    : ep.ShallowMatches(e.type, e.color, e.subType);
                if (same)
                {
                    count++;
                }
            }
        }
        return count;
    }
}
