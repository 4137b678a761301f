/*
 * Keeps a per-prototype tally that CountEP raises by one, a set of prototypes marked for on-board
 * counting, and a flag stored by Setup.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Counts the pieces the generators spawn, per prototype, and which prototypes are also counted
/// on the board.
/// </summary>
public class ItemGenerateCounter
{
    private Dictionary<ElementPrototype, int> _spawnCounts = new Dictionary<ElementPrototype, int>();
    private HashSet<ElementPrototype> _countedOnBoard = new HashSet<ElementPrototype>();
    private bool _basedOnSwap;

    public ItemGenerateCounter()
    {
    }

    public void RegisterAllElementPrototypes(List<ElementPrototype> prototypes)
    {
        for (int i = 0; i < prototypes.Count; ++i)
        {
            // Skips known prototypes, so registering twice keeps current counts instead of
            // throwing on a duplicate key.
            if (!_spawnCounts.ContainsKey(prototypes[i]))
            {
                _spawnCounts.Add(prototypes[i], 0);
            }
        }
    }

    public void RegisterCountsOnBoard(ElementPrototype ep)
    {
        _countedOnBoard.Add(ep);
    }

    public void CountEP(ElementPrototype ep)
    {
        int count;
        // An unknown prototype reads as 0 and is stored as 1, so counting works without
        // registering first.
        _spawnCounts.TryGetValue(ep, out count);
        _spawnCounts[ep] = count + 1;
    }

    public int GetSpawnCount(ElementPrototype ep)
    {
        int count;
        // Returns 0 for any prototype never registered or counted.
        _spawnCounts.TryGetValue(ep, out count);
        return count;
    }

    public void Setup(bool basedOnSwap)
    {
        _basedOnSwap = basedOnSwap;
    }
}
