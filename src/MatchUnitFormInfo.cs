/*
 * Describes one way three side cells around a base cell could share a key, so that swapping the
 * base cell with a partner lines them up, and tests that shape against a shuffle in progress. A
 * form is either a main direction (two cells) plus a sub direction (one cell), or every neighbour
 * except a refuse direction. UpdateFreeCellsAndLimitInfo drives the others in turn. IsSwapable
 * checks the base cell and its partner, GetSideCells gathers the three cells, and fixed side cells
 * must agree with each other. GetBanColors then drops keys that would already form a match. The
 * surviving keys and still-open cells are stored in availyKeys and freeCells.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

public class MatchUnitFormInfo
{
    public int baseRow;
    public int baseCol;
    /// <summary>
    /// MatchCellInfo builds either mainDir plus subDir with refuseDir None, or refuseDir alone;
    /// GetSideCells and IsSwapable branch on whether refuseDir is None.
    /// </summary>
    public Direction mainDir;
    public Direction subDir;
    public Direction refuseDir;

    /// <summary>
    /// Rebuilt by UpdateFreeCellsAndLimitInfo: the keys every free side cell can take, and the side
    /// cells still waiting for a new element.
    /// </summary>
    public List<string> availyKeys = new List<string>();
    public List<CellModel> freeCells = new List<CellModel>();

    public MatchUnitFormInfo(int row , int col, Direction mainDir , Direction subDir, Direction refuseDir)
    {
        baseRow = row;
        baseCol = col;
        this.mainDir = mainDir;
        this.subDir = subDir;
        this.refuseDir = refuseDir;
    }

    public string DebugInfo()
    {
        return string.Format("[MatchUnitFormInfo][baseRow = {0}, baseCol = {1}, mainDir = {2}, subDir = {3}, refuseDir = {4}]",baseRow, baseCol, mainDir, subDir, refuseDir);
    }

    public List<CellModel> GetSideCells(GridModel grid)
    {
        List<CellModel> sideCells = new List<CellModel>();

        // Main/sub form: the neighbour on subDir plus the cells 1 and 2 steps along mainDir, so at
        // most three cells. Only active cells are kept.
        if(refuseDir == Direction.None)
        {
            CellModel temp = grid.GetCellByDirection(baseRow, baseCol, subDir.dirToV2());
            if(temp != null && grid.IsActiveCell(temp))
            {
                sideCells.Add(temp);
            }

            temp = grid.GetCellByDirection(baseRow, baseCol, mainDir.dirToV2());
            for (int index = 1; index < 3; ++index)
            {
                // The first pass reuses the cell already fetched; each later pass steps on from
                // it. Once temp is null it stays null and nothing more is added.
                if(index != 1 && temp != null)
                {
                    temp = grid.GetCellByDirection(temp.row, temp.col, mainDir.dirToV2());
                }
                if (temp != null && grid.IsActiveCell(temp))
                {
                    sideCells.Add(temp);
                }
            }
        }
        else
        {
            // Refuse form: the three neighbours that are not on refuseDir.
            Direction[] dirs = new Direction[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right };
            for (int dirIndex = 0; dirIndex < dirs.Length; ++dirIndex)
            {
                if(dirs[dirIndex] != refuseDir)
                {
                    CellModel temp = grid.GetCellByDirection(baseRow, baseCol, dirs[dirIndex].dirToV2());
                    if (temp != null && grid.IsActiveCell(temp))
                    {
                        sideCells.Add(temp);
                    }
                }
            }
        }

        return sideCells;
    }

    public HashSet<string> GetBanColors( GridModel grid , Dictionary<CellModel, ShuffleInfo> shuffleInfos)
    {
        HashSet<string> banColors = new HashSet<string>();

        List<CellModel> detectInfos = new List<CellModel>();
        // The base cell is always checked. Its key, together with the two mainDir cells (or, in a
        // refuse form, the two perpendicular neighbours), would already make three in a row.
        detectInfos.Add(grid.GetCellAt(baseRow, baseCol));

        if (refuseDir == Direction.None)
        {
            // The unit vector is scaled by 3 to reach the cell just past the two mainDir side
            // cells. Sharing their key, it would already complete a line of three.
            detectInfos.Add(grid.GetCellByDirection(baseRow, baseCol, mainDir.dirToV2() * 3));
        }

        for(int index = 0; index < detectInfos.Count;++index)
        {
            CellModel temp = detectInfos[index];
            // A cell counts as fixed when it is outside the shuffle or has already been given a
            // newElement; only fixed, matchable cells add a key.
            if (temp != null && (! shuffleInfos.ContainsKey(temp) || shuffleInfos[temp].newElement != null) && temp.matchable)
            {
                banColors.Add(temp.element.GetMatchKey());
            }
        }

        return banColors;
    }

    public bool IsCellSwapable( CellModel checkCell , Dictionary<CellModel, ShuffleInfo> shuffleInfos)
    {
        // Cells listed in shuffleInfos pass even when swapable is false; otherwise swapable
        // decides.
        if (checkCell == null || (! shuffleInfos.ContainsKey(checkCell) && !checkCell.swapable))
        {
            return false;
        }
        return true;
    }

    public bool IsSwapable( GridModel grid, Dictionary<CellModel, ShuffleInfo> shuffleInfos)
    {
        CellModel baseCell = grid.GetCellAt(baseRow, baseCol);
        if(!IsCellSwapable(baseCell , shuffleInfos))
        {
            return false;
        }
        Direction trueSubDir = subDir;

        if (refuseDir != Direction.None)
        {
            // In a refuse form the swap partner is the neighbour opposite refuseDir, found by
            // negating its vector; refuseDir Up, for instance, gives Down.
            trueSubDir = (-refuseDir.dirToV2()).v2ToDir();
        }

        // A border between the base cell and its partner blocks the swap, and so does a partner
        // that fails IsCellSwapable.
        if (grid.IsBorderBlock(baseRow, baseCol, trueSubDir) || !IsCellSwapable(grid.GetCellByDirection(baseRow, baseCol, trueSubDir.dirToV2()) , shuffleInfos))
        {
            return false;
        }
        Vector2 swapVector2 = trueSubDir.dirToV2();
        // Here the vector's x offsets the column and its y offsets the row.
        CellModel swapModel = grid.GetCellAt(baseRow + (int)swapVector2.y, baseCol + (int)swapVector2.x);

        // A curtain that is not open on either cell blocks the swap.
        if (baseCell !=null && baseCell.HasCurtain && baseCell.Curtain.isOpen != true)
        {
            return false;
        }

        if (swapModel != null && swapModel.HasCurtain && swapModel.Curtain.isOpen != true)
        {
            return false;
        }

        return true;
    }

    public bool UpdateFreeCellsAndLimitInfo(GridModel grid , Dictionary<CellModel, ShuffleInfo> shuffleInfos , Dictionary<string , List<ElementModel>> keyElements)
    {
        // Cleared up front, so both lists are empty whenever the method returns false.
        availyKeys.Clear();
        freeCells.Clear();

        if (!IsSwapable(grid, shuffleInfos))
        {
            return false;
        }

        List<CellModel> sideCells = GetSideCells(grid);

        // All three side cells must exist and be active, otherwise the shape can't form.
        if(sideCells.Count < 3)
        {
            return false;
        }

        CellModel existedCellModel = null;
        // Walks backward so that RemoveAt only shifts indexes already visited. Fixed cells must be
        // matchable and must match the first fixed cell found (the last in list order). They are
        // then removed, leaving only free cells.
        for (int sideIndex = sideCells.Count - 1; sideIndex >= 0;--sideIndex)
        {
            CellModel temp = sideCells[sideIndex];
            if (!shuffleInfos.ContainsKey(temp) || shuffleInfos[temp].newElement != null)
            {
                if (!temp.matchable)
                {
                    return false;
                }
                if (existedCellModel == null)
                {
                    existedCellModel = temp;
                }
                else if (!temp.CanMatch(existedCellModel.element.type, existedCellModel.element.color))
                {
                    return false;
                }
                sideCells.RemoveAt(sideIndex);
            }
        }
        
        HashSet<string> banColors = GetBanColors(grid, shuffleInfos);

        // When every side cell is fixed, nothing is left to assign and the method returns false.
        if (sideCells.Count > 0)
        {
            List<string> availyeKeys = new List<string>();

            if(existedCellModel == null)
            {
                // Counts how many free cells list each key. For example, free cells with {R,G},
                // {R} and {R,B} give R = 3, G = 1 and B = 1, so only R can qualify.
                Dictionary<string, int> extendKeyCounter = new Dictionary<string, int>();

                for (int freeIndex = 0; freeIndex < sideCells.Count;++freeIndex)
                {
                    for (int keyIndex=0 , count= shuffleInfos[sideCells[freeIndex]].availyableKey.Count;keyIndex < count;++keyIndex)
                    {
                        string key = shuffleInfos[sideCells[freeIndex]].availyableKey[keyIndex];

                        if (!extendKeyCounter.ContainsKey(key))
                        {
                            extendKeyCounter.Add(key , 1);
                        }
                        else
                        {
                            extendKeyCounter[key] += 1;
                        }
                    }
                }

                foreach(var keyPair in extendKeyCounter)
                {
                    // A key qualifies when every free cell lists it, at least that many elements
                    // of the key exist, and it isn't banned. The count check relies on each cell
                    // listing a key at most once, which AddAvailyableKey keeps.
                    if (keyPair.Value == sideCells.Count && keyElements[keyPair.Key].Count >= sideCells.Count && !banColors.Contains(keyPair.Key))
                    {
                        availyeKeys.Add(keyPair.Key);
                    }
                }
            }
            else
            {
                // The fixed cells already decide the key; each free cell must accept that key,
                // enough elements of it must exist, and it must not be banned.
                string colorKey = existedCellModel.element.GetMatchKey();
                if(keyElements.ContainsKey(colorKey) && keyElements[colorKey].Count >= sideCells.Count && !banColors.Contains(colorKey))
                {
                    for (int freeIndex = 0; freeIndex < sideCells.Count; ++freeIndex)
                    { 
                        if(shuffleInfos[sideCells[freeIndex]].availyableKey.Exists(x=>x.CompareTo(colorKey) == 0))
                        {
                            // The key is added only when the loop reaches the last free cell
                            // without breaking, that is, when all of them list it.
                            if(freeIndex == sideCells.Count -1)
                            {
                                availyeKeys.Add(colorKey );
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            if (availyeKeys.Count > 0)
            {
                // Results are stored only on success.
                freeCells.AddRange(sideCells);
                availyKeys.AddRange(availyeKeys);
                return true;
            }
        }

        return false;
    }
}
