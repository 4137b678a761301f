/// <summary>
/// Two neighbouring cells whose swap is valid, with the matches it makes and a weight for hints.
/// </summary>
public class SwapablePair
{
    /// <summary>
    /// Combo values are powers of two, ranked from plain pieces up to fish, so GetSwapType can take
    /// the larger of two as max and pack the pair into one number.
    /// </summary>
    private const int COMBO_NONE = 0;
    private const int COMBO_NORMAL = 2;
    private const int COMBO_STRIPED = 4;
    private const int COMBO_SQUARE = 8;
    private const int COMBO_COLOR = 16;
    private const int COMBO_DYE = 32;
    private const int COMBO_CROSS = 128;
    private const int COMBO_FISH = 256;

    public SwapType type;
    public CellModel activeCell;
    public CellModel passiveCell;
    public int weight;

    public SwapablePair(SwapType type, CellModel activeCell, CellModel passiveCell, MatchInfo activeMatchInfo, MatchInfo passiveMatchInfo)
    {
        this.type = type;
        this.activeCell = activeCell;
        this.passiveCell = passiveCell;
        this.activeMatchInfo = activeMatchInfo;
        this.passiveMatchInfo = passiveMatchInfo;
        // The weight is the total number of cells in both matches, e.g. 3 and 4 give 7, and a null
        // match adds nothing. It is fixed here and does not follow later changes to the match
        // properties.
        weight = 0;
        if (activeMatchInfo != null)
        {
            weight += activeMatchInfo.matchCells.Count;
        }
        if (passiveMatchInfo != null)
        {
            weight += passiveMatchInfo.matchCells.Count;
        }
    }

    public MatchInfo activeMatchInfo { get; set; }
    public MatchInfo passiveMatchInfo { get; set; }

    /// <summary>
    /// None when either cell cannot be swapped. Two plain pieces give Normal; otherwise the two
    /// combo values are packed as (max &lt;&lt; 1) + min.
    /// </summary>
    public static SwapType GetSwapType(CellModel activeCell, CellModel passiveCell)
    {
        int a = GetCombo(activeCell);
        int p = GetCombo(passiveCell);
        if (a == COMBO_NONE || p == COMBO_NONE)
        {
            return SwapType.None;
        }
        int min = System.Math.Min(a, p);
        int max = System.Math.Max(a, p);
        if (max == COMBO_NORMAL)
        {
            return SwapType.Normal;
        }
        // For example, a striped bomb (4) with a colour bomb (16) gives (16 << 1) + 4 = 36, and
        // two striped bombs give 12. A value that no SwapType member has gives None.
        int t = (max << 1) + min;
        if (!System.Enum.IsDefined(typeof(SwapType), t))
        {
            return SwapType.None;
        }
        return (SwapType)t;
    }

    private static int GetCombo(CellModel cell)
    {
        // A missing, unswappable or empty cell cannot take part in a swap.
        if (cell == null || !cell.swapable || cell.element == null)
        {
            return COMBO_NONE;
        }
        ElementModel element = cell.element;
        // Fish is tested first, so a fish is never treated as a bomb.
        if (element.isFish)
        {
            return COMBO_FISH;
        }
        if (element.isBomb)
        {
            switch ((BombType)element.subType)
            {
                case BombType.Horizontal:
                case BombType.Vertical:
                    return COMBO_STRIPED;
                case BombType.Square:
                    return COMBO_SQUARE;
                case BombType.Color:
                    return COMBO_COLOR;
                case BombType.Dye:
                    return COMBO_DYE;
                case BombType.Cross:
                    return COMBO_CROSS;
            }
        }
        // Plain pieces, and bombs of any subtype not listed above, count as normal.
        return COMBO_NORMAL;
    }
}
