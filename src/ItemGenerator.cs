/*
 * Holds one generator's spawn conditions and its ID. Setup passes the two start flags to every
 * condition, GenerateElementPrototype picks among the conditions that are met, and OnDestroy hands
 * teardown to each of them.
 */
using System.Collections.Generic;

/// <summary>
/// One generator cell's rules: each spawn asks its conditions and takes the piece of the met
/// condition with the highest priority.
/// </summary>
public class ItemGenerator
{
    private List<IGenerateCondition> _conditions;
    private int _id;

    public ItemGenerator(List<IGenerateCondition> conditions, int id)
    {
        _conditions = conditions;
        _id = id;
    }

    public int ID
    {
        get { return _id; }
    }

    /// <summary>
    /// True if any condition is the keep kind, checked by its runtime type.
    /// </summary>
    public bool HasKeepGenerateCondition()
    {
        for (int i = 0; i < _conditions.Count; ++i)
        {
            if (_conditions[i] is GenerateConditionKeep)
            {
                return true;
            }
        }
        return false;
    }

    public void Setup(bool basedOnSwap, bool startDone)
    {
        for (int i = 0; i < _conditions.Count; ++i)
        {
            _conditions[i].Setup(startDone, basedOnSwap);
        }
    }

    public ElementPrototype GenerateElementPrototype(GridPosition pos)
    {
        IGenerateCondition best = null;
        for (int i = 0; i < _conditions.Count; ++i)
        {
            IGenerateCondition condition = _conditions[i];
            // The strict greater-than keeps the first of several equal-priority conditions: with
            // priorities 2, 5, 5 all met, the second condition wins.
            if (condition.IsConditionMet() && (best == null || condition.GetPriority() > best.GetPriority()))
            {
                best = condition;
            }
        }
        // Null when no condition is met.
        return best != null ? best.GenerateElementPrototype(pos) : null;
    }

    public void OnDestroy()
    {
        for (int i = 0; i < _conditions.Count; ++i)
        {
            _conditions[i].OnDestroy();
        }
    }
}
