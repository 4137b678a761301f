using System.Collections.Generic;

/// <summary>
/// Keeps an item that covers several cells from taking more than one hit from the same kind of
/// source between two Refresh calls (the engine refreshes when its commands are all done).
/// </summary>
public class ElimChecker
{
    private Dictionary<ItemModel, ElimSource> _hits = new Dictionary<ItemModel, ElimSource>();

    public ElimChecker()
    {
    }

    public void Refresh()
    {
        _hits.Clear();
    }

    public bool PassMultipleHit(ElimSource source, ItemModel item, GridPosition pos)
    {
        if (item == null || !item.isRanged)
        {
            return true;
        }
        ElimSource got;
        if (_hits.TryGetValue(item, out got))
        {
            if ((got & source) != 0)
            {
                return false;
            }
            _hits[item] = got | source;
            return true;
        }
        _hits.Add(item, source);
        return true;
    }
}
