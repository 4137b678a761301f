/*
 * Models an addition layer on a grid cell (tiles, ice layer, honey or red carpet) on top of the
 * ItemModel base, storing its type, hit points and row and column span. The constructor assigns
 * those fields, reads the maximum hp for the type from GameConfig and names the model after the
 * type. It then runs the virtual InitProperties, which subclasses override, and finally passes the
 * stored hp back through the hp property. New instances come from the nested Factory, which maps a
 * type or an AdditionConfig to AdditionModel or RedCarpetModel.
 */
using UnityEngine;

public class AdditionModel: ItemModel
{
    public CellModel cellModel;

    private AdditionType _type;
	 // Is conveyor will be effected.
	private bool _isConvey = false;

    /// <summary>
    /// Protected, so only subclasses and the nested Factory can construct it. The span and hp
    /// fields are set before InitProperties runs, so an override can already read them.
    /// </summary>
    protected AdditionModel(AdditionType type, int hp, int rowSpan = 1, int colSpan = 1)
        : base()
    {
        _type = type;
        _hp = hp;
        _rowSpan = rowSpan;
        _colSpan = colSpan;

        _maxHp = GameConfig.GetMaxHP(_type);

        _name = _type.ToString();

        ValidateBaseProperties();
        // InitProperties is virtual and called inside the base constructor, so an override such as
        // RedCarpetModel's runs before the derived constructor body.
        InitProperties();
        ValidateProperties();
    }

    public AdditionType type
    {
        get { return _type; }
    }

    public virtual string ResPath
    {
        get { return "Level/Additions/SpineAddition"; }
    }

    public bool IsConvey
    {
        get { return _isConvey; }
        set { _isConvey = value; }
    }

    public bool IsHoney
    {
        get { return this.type == AdditionType.Honey; }
    }

    public bool IsTiles
    {
        get { return this.type == AdditionType.Tiles; }
    }

    public bool IsIceLayer
    {
        get { return this.type == AdditionType.IceLayer; }
    }

    public bool IsRedCarpet
    {
        get { return this.type == AdditionType.RedCarpet; }
    }

    void ValidateBaseProperties()
    {
    }

    public virtual void InitProperties()
    {
        switch (_type)
        {
            case AdditionType.Tiles:
            case AdditionType.IceLayer:
                // Only Tiles and IceLayer get these two flags here. Honey keeps whatever the base
                // class starts with.
                _isElimOnUpDead = true; 
                _isConvey = true;
                break;
        }
    }

    void ValidateProperties()
    {
        // Sends the initial _hp through the hp property, so it passes through the same setter that
        // later changes use.
        this.hp = _hp;
    }

    public override bool CanUseProp(PropsType propType)
    {
        // Only the Spoon prop qualifies, and only while the addition has _isElimOnUpDead set and
        // is neither steady nor dead. Every other prop is refused.
        if (propType == PropsType.Spoon && this.isElimOnUpDead && !this.isSteady && !this.isDead)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        // For example, an IceLayer addition with _row 3 and _col 4 prints as "IceLayer:3_4".
        return _name + ":" + _row + "_" + _col;
    }

    public static class Factory
    {
        /// <summary>
        /// Returns null for any type without a case here.
        /// </summary>
        public static AdditionModel Create(AdditionType type, int hp = 1, int rowSpan = 1, int colSpan = 1)
        {
            AdditionModel rst = null;

            switch (type)
            {
                // These three types share the plain AdditionModel class. Only RedCarpet gets its
                // own subclass.
                case AdditionType.Tiles:
                case AdditionType.IceLayer:
                case AdditionType.Honey:
                    rst = new AdditionModel(type, hp, rowSpan, colSpan);
                    break;
                case AdditionType.RedCarpet:
                    rst = new RedCarpetModel(type, hp, rowSpan, colSpan);
                    break;
            }

            return rst;
        }

        public static AdditionModel Create(AdditionConfig config)
        {
            // Copies the type, hp and spans straight from the config into the main overload.
            return Create(config.type, config.hp, config.rowSpan, config.colSpan);
        }
    }
}
