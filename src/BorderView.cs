/// <summary>
/// View of a wall or box border between cells.
/// </summary>
public class BorderView : ItemView
{
    private BorderModel _borderModel;

    public new BorderModel model
    {
        get { return _borderModel; }
        set { _borderModel = value; }
    }

    public void UpdateSkin(string skinName)
    {
        SetAnimSkin(skinName);
    }
}
