/// <summary>
/// The config of a skin as an award icon needs it.
/// </summary>
public class SkinConfigItem
{
    public string icon;

    public static implicit operator SkinConfigItem(SkinItem item)
    {
        if (item == null)
            return null;
        SkinConfigItem result = new SkinConfigItem();
        result.icon = item.icon;
        return result;
    }
}
