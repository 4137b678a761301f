/*
 * Obstacle item with a type and an optional colour. The constructor sets raw hp and span first,
 * then InitProperties switches on the type to turn on capability flags and loads maxHp from
 * GameConfig. ValidateProperties then clamps hp through the base setter. That order matters
 * because clamping earlier would use the base maxHp of 1. Obstacles are eliminated by the Spoon
 * prop only while they are bomb-eliminable, not steady, not invincible and alive.
 */
using UnityEngine;
using System;
using QuabeRex.Utils;

///<summary>
/// Model of data of an obstacle
///</summary>
public class ObstacleModel : ItemModel
{
    #region model
    /// <summary>
    /// Type of the obstacle
    /// </summary>
    private ObstacleType _type;

    /// <summary>
    /// Color of the busket
    /// </summary>
    private ElementColor _color;
    public ObstacleModel(ObstacleType type, int hp, 
        int rowSpan = 1, int colSpan = 1,
        ElementColor color = ElementColor.None)
    {
        _type = type;
        _hp = hp;
        _rowSpan = rowSpan;
        _colSpan = colSpan;
        ValidateBaseProperties();
        InitProperties();
        ValidateProperties();
        _name = _type.ToString();
        _color = color;
    }
    /// <summary>
    /// Config-built obstacles are always 1x1.
    /// </summary>
    public ObstacleModel(ObstacleConfig conf)
        : this(conf.type, conf.hp, 1, 1, conf.color) {
    }

    public ObstacleType type
    {
        get { return _type; }
    }

    public ElementColor color {
        get { return _color; }
    }
    #endregion

    #region methods
    void ValidateBaseProperties()
    {
    }
    /// <summary>
    /// Inits the properties.
    /// </summary>
    void InitProperties()
    {
        // Types not listed here keep every capability flag false.
        switch (_type)
        {
            case ObstacleType.Pretzel:
                _isElimByBomb = _isElimByMatchElimDown = true;
                break;
            case ObstacleType.Bubble:
                _isSwappable = _isMovable =  
                    _isElimByBomb = _isElimByMatchElimDown = 
                        _isPassElim = _isReverse = true;
                break;
            case ObstacleType.Chain:
                _isInvincible = _isCoverColor = _isBlockConveyor = true;
                break;
            case ObstacleType.Container:
                _isElimByBomb = _isSideElimByMatch = _isCoverColor = true;
                break;
            case ObstacleType.IceBlock:
                _isElimByBomb = _isElimByMatchElimDown = true;
                break;
        }
        _maxHp = GameConfig.GetMaxHP(_type);
    }

    public bool MoveWithElement()
    {
        // Only ice blocks travel together with the element they hold.
        if(    this._type == ObstacleType.IceBlock ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Validates the properties, changes it's value to bound value.
    /// </summary>
    void ValidateProperties()
    {
        // Rewrites _hp through the clamping setter. For example, with a GameConfig maximum of 2
        // and a config hp of 5, hp becomes 2 and lastHp becomes 5.
        hp = _hp;
    }

    public override bool CanUseProp(PropsType propType) {
        if ( propType == PropsType.Spoon && this.isElimByBomb && !this.isSteady && !this._isInvincible && !this.isDead) {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        // The type name plus the anchor, for example "Chain:3_4".
        return this._name + ":" + _row + "_" + _col;
    }

    public static ObstacleModel CreateBubble()
    {
        // A fresh one-hit 1x1 bubble with no colour.
        ObstacleModel newModel = new ObstacleModel(ObstacleType.Bubble, 1, 1, 1, ElementColor.None );
        return newModel;
    }

    public static ObstacleModel CreatePretzel()
    {
        ObstacleModel newModel = new ObstacleModel(ObstacleType.Pretzel, 1, 1, 1, ElementColor.None );
        return newModel;
    }
    #endregion
}
