/// <summary>
/// Wraps a BorderConfig keyed by key1 and key2. Hp writes straight into that config, and CanRemove
/// holds only when the border is not steady and Hp is zero or below.
/// </summary>
public class BorderModel
{
    public int key1;
    public int key2;
    BorderConfig _config;

    public BorderModel(int key1_, int key2_ , BorderConfig conf_)
    {
        key1 = key1_;
        key2 = key2_;
        _config = conf_;
    }

    public bool IsSteady
    {
        get { return _config.isSteady; }
    }

    public bool CanRemove
    {
        get
        {
            if (IsSteady || Hp > 0) return false;
            return true;
        }
    }

    public int Hp
    {
        get { return _config.hp; }
        set { _config.hp = value; }
    }
}
