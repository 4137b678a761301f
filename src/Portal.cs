/// <summary>
/// Portal config 传送带配置
/// </summary>
public class Portal {
    
    public int id;
    /// <summary>
    /// Entry and exit cells sharing one id. Both are null until assigned.
    /// </summary>
    public CellModel teleIn;
    public CellModel teleOut;

    public Portal(int id) {
        this.id = id;
    }
}
