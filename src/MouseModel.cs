/// <summary>
/// Holds a collection with the start and end cells of a pointer gesture; the end starts as the
/// start cell.
/// </summary>
public class MouseModel
{
    public CollectionModel collection;
    public CellModel fromCell;
    public CellModel toCell;

    public MouseModel(CollectionModel collection, CellModel fromCell)
    {
        this.collection = collection;
        this.fromCell = fromCell;
        this.toCell = fromCell;
    }
}
