/// <summary>
/// A collection piece: its type, fixed at construction, and a settable footprint of top-left row
/// and col plus spans, one by one by default.
/// </summary>
public class CollectionModel
{
    private CollectionType _type;

    public CollectionModel(CollectionType type, int row, int col, int rowSpan = 1, int colSpan = 1)
    {
        _type = type;
        this.row = row;
        this.col = col;
        this.rowSpan = rowSpan;
        this.colSpan = colSpan;
    }

    public CollectionType type
    {
        get { return _type; }
    }

    public int row { get; set; }
    public int col { get; set; }
    public int rowSpan { get; set; }
    public int colSpan { get; set; }

    /// <summary>
    /// Built anew on every read, so it follows later row or span changes.
    /// </summary>
    public GridRange range
    {
        get { return new GridRange(row, col, rowSpan, colSpan); }
    }
}
