using System;
using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// Model of a board element: its type, colour, subtype and the flags that say how it moves,
/// matches and is eliminated. The flags are set from the type when it is built.
/// </summary>
public class ElementModel : ItemModel
{
    /// <summary>
    /// Where a moving element is on its way; kept so a replacement can take over the move.
    /// </summary>
    public class MoveInfo
    {
        public float speed;
        public float distance;
        public UnityEngine.Vector2 direction;

        public void Reset()
        {
            speed = 0;
            distance = 0;
            direction = UnityEngine.Vector2.zero;
        }

        public void Clone(MoveInfo other)
        {
            if (other == null)
            {
                Reset();
                return;
            }
            speed = other.speed;
            distance = other.distance;
            direction = other.direction;
        }
    }

    private ElementType _type;
    private int _subType;
    private ElementColor _color;
    private ElementColor _targetColor = ElementColor.None;
    private int _targetNum;
    private int _colorGroupId;
    private Direction _direction = Direction.None;
    private int _triggerCD;
    private int _minPosWeight = -1;
    private bool _allowMultiSideElim;
    private bool _isHeavy;
    private MoveInfo _moveInfo = new MoveInfo();
    private List<ElementColor> _umbrellaColorsToGet = new List<ElementColor>();
    private List<ElementColor> _umbrellaColorsGot = new List<ElementColor>();

    public ElementModel(ElementConfig conf)
        : this(conf.type, conf.subType, conf.color, conf.hp, conf.rowSpan, conf.colSpan,
               conf.targetColor, conf.targetNum, conf.colorGroupId, conf.direction)
    {
    }

    public ElementModel(ElementType type, int subType, ElementColor color, int hp)
        : this(type, subType, color, hp, 1, 1, ElementColor.None, 0, 0, Direction.None)
    {
    }

    public ElementModel(ElementType type, int subType, ElementColor color, int hp,
                        int rowSpan, int colSpan, ElementColor targetColor, int targetNum,
                        int colorGroupId, Direction direction)
    {
        // Same order as ObstacleModel: raw values, flags and maxHp, then the clamp.
        _type = type;
        _subType = subType;
        _color = color;
        _hp = hp;
        _rowSpan = rowSpan;
        _colSpan = colSpan;
        _targetColor = targetColor;
        _targetNum = targetNum;
        _colorGroupId = colorGroupId;
        _direction = direction;
        _name = _type.ToString();
        InitProperties();
        _triggerCD = hp;
        this.hp = _hp;
    }

    #region factories
    public static ElementModel CreateJelly(ElementColor color)
    {
        return new ElementModel(ElementType.Jelly, 0, color, 1);
    }

    public static ElementModel CreateMarkedJelly(ElementColor color)
    {
        return new ElementModel(ElementType.MarkedJelly, 0, color, 1);
    }

    public static ElementModel CreateBomb(BombType bombType, ElementColor color)
    {
        ElementColor bombColor = bombType == BombType.Color ? ElementColor.None : color;
        return new ElementModel(ElementType.Bomb, (int)bombType, bombColor, GameConfig.GetMaxHP(ElementType.Bomb, (int)bombType));
    }

    public static ElementModel CreateFish(ElementColor color, BombType bombType)
    {
        return new ElementModel(ElementType.Fish, (int)bombType, color, 1);
    }

    public static ElementModel CreateFlyMob(ElementColor color)
    {
        return new ElementModel(ElementType.FlyMob, 0, color, GameConfig.GetMaxHP(ElementType.FlyMob));
    }

    public static ElementModel CreateFireWork(int subType)
    {
        return new ElementModel(ElementType.FireWork, subType, ElementColor.None, GameConfig.GetMaxHP(ElementType.FireWork));
    }

    public static ElementModel CreateCupCake()
    {
        return new ElementModel(ElementType.CupCake, 0, ElementColor.None, 1);
    }

    public static ElementModel CreateWaffle(int hp)
    {
        return new ElementModel(ElementType.Waffle, 0, ElementColor.None, hp);
    }

    public static ElementModel CreateButtonElement(int hp)
    {
        return new ElementModel(ElementType.Button, 0, ElementColor.None, hp);
    }

    public static ElementModel CreateAlternater(int hp)
    {
        return new ElementModel(ElementType.Alternater, 0, ElementColor.AlternaterColor, hp);
    }

    public static ElementModel CreateCottonCandy()
    {
        return new ElementModel(ElementType.CottonCandy, 0, ElementColor.None, 1);
    }

    public static ElementModel CreatePopcorn()
    {
        return new ElementModel(ElementType.Jelly, 0, ElementColor.Popcorn, 1);
    }

    public static ElementModel CreateMarkedPopcorn()
    {
        return new ElementModel(ElementType.MarkedJelly, 0, ElementColor.Popcorn, 1);
    }

    /// <summary>
    /// True for a cell whose element is a red carpet roll that can be hit.
    /// </summary>
    public static bool VerifyRedCarpetRollsFilter(CellModel cell)
    {
        return cell != null && cell.HasElement() && cell.element.type == ElementType.RedCarpetRolls
            && !cell.element.isDead && !cell.element.isElimLocked;
    }
    #endregion

    #region properties
    public ElementType type
    {
        get { return _type; }
        set { _type = value; _name = _type.ToString(); }
    }

    public int subType
    {
        get { return _subType; }
        set { _subType = value; }
    }

    public ElementColor color
    {
        get { return _color; }
        set { _color = value; }
    }

    public ElementColor targetColor
    {
        get { return _targetColor; }
    }

    public int targetNum
    {
        get { return _targetNum; }
    }

    public int colorGroupId
    {
        get { return _colorGroupId; }
    }

    public Direction direction
    {
        get { return _direction; }
    }

    public MoveInfo moveInfo
    {
        get { return _moveInfo; }
    }

    public ElementModel alternateElement { get; set; }
    public bool isMoving { get; set; }
    public bool notElim { get; set; }
    public bool recoverHp { get; set; }
    public bool soundFlag { get; set; }
    public bool isMadeByRainbow { get; set; }
    public int umbrellaColorsNum { get; set; }

    public List<ElementColor> umbrellaColorsToGet
    {
        get { return _umbrellaColorsToGet; }
    }

    public List<ElementColor> umbrellaColorsGot
    {
        get { return _umbrellaColorsGot; }
    }

    /// <summary>
    /// Rounds left before a trigger element (jam jar, popcorn bucket, bubble nozzle) fires.
    /// </summary>
    public int triggerCD
    {
        get { return _triggerCD; }
    }

    public bool isReadyToTrigger
    {
        get { return IsTriggerType(_type) && _triggerCD <= 0; }
    }

    public bool allowMultiSideElim
    {
        get { return _allowMultiSideElim; }
    }

    public bool isHeavy
    {
        get { return _isHeavy; }
    }

    public bool isBomb { get { return _type == ElementType.Bomb; } }
    public bool isColorBomb { get { return isBomb && _subType == (int)BombType.Color; } }
    public bool isSquareBomb { get { return isBomb && _subType == (int)BombType.Square; } }
    public bool isCrossBomb { get { return isBomb && _subType == (int)BombType.Cross; } }
    public bool isHorizontalBomb { get { return isBomb && _subType == (int)BombType.Horizontal; } }
    public bool isVerticalBomb { get { return isBomb && _subType == (int)BombType.Vertical; } }
    public bool isStripedBomb { get { return isHorizontalBomb || isVerticalBomb; } }
    public bool isFish { get { return _type == ElementType.Fish; } }
    public bool isComplex { get { return isBomb || isFish; } }
    public bool isJelly { get { return _type == ElementType.Jelly; } }
    public bool isMarkedJelly { get { return _type == ElementType.MarkedJelly; } }
    public bool IsJellyOrMarkedJelly { get { return isJelly || isMarkedJelly; } }
    public bool isGift { get { return _type == ElementType.Gift; } }
    public bool isBook { get { return _type == ElementType.Book; } }
    public bool isButton { get { return _type == ElementType.Button; } }
    public bool isTable { get { return _type == ElementType.Table; } }
    public bool isUmbrella { get { return _type == ElementType.Umbrella; } }
    public bool isWaffle { get { return _type == ElementType.Waffle; } }
    public bool isFlyMob { get { return _type == ElementType.FlyMob; } }
    public bool isCottonCandy { get { return _type == ElementType.CottonCandy; } }
    public bool isHoneyJar { get { return _type == ElementType.HoneyJar; } }
    public bool isAntiqueBox { get { return _type == ElementType.AntiqueBox; } }
    #endregion

    #region methods
    private static bool IsTriggerType(ElementType type)
    {
        return type == ElementType.JamJar || type == ElementType.PopcornBucket || type == ElementType.BubbleNozzle;
    }

    /// <summary>
    /// The flags that the engine reads, by type:
    /// pieces swap, fall and match, and are hit by matches, bombs and fireworks;
    /// defences stay put and are hit beside a match and by bombs and fireworks;
    /// loose blockers do the same but fall; steady pieces are never hit.
    /// Types left out (lawnmower, train carriage) are moved and hit only by their own commands.
    /// </summary>
    private void InitProperties()
    {
        switch (_type)
        {
            case ElementType.Jelly:
            case ElementType.MarkedJelly:
                _isSwappable = _isMovable = _isMatchElement = _isElimByMatch = _isElimByBomb =
                    _isElimByFireWork = _isSupportMoveToLawnmower = true;
                break;
            case ElementType.Gift:
            case ElementType.WaterPot:
            case ElementType.Key:
            case ElementType.Clock:
            case ElementType.Climber:
            case ElementType.FlyMob:
                _isSwappable = _isMovable = _isMatchElement = _isElimByMatch = _isElimByBomb = _isElimByFireWork = true;
                break;
            case ElementType.ColorCopier:
                // A side hit recolours it (Engine.EliminateCell).
                _isSwappable = _isMovable = _isMatchElement = _isElimByMatch = _isElimByBomb = _isElimByFireWork =
                    _isSideElimByMatch = true;
                break;
            case ElementType.Bomb:
                _isSwappable = _isMovable = _isElimByMatch = _isElimByBomb = _isElimByFireWork = true;
                _isMatchElement = _subType != (int)BombType.Color;
                break;
            case ElementType.Fish:
                _isSwappable = _isMovable = _isMatchElement = _isElimByMatch = _isElimByBomb = true;
                break;
            case ElementType.MusicNote:
                // Carried out at the exits, never hit.
                _isSwappable = _isMovable = _isExitable = true;
                break;
            case ElementType.CupCake:
            case ElementType.HoneyJar:
            case ElementType.AddStep:
            case ElementType.TrainTicket:
                _isMovable = _isSideElimByMatch = _isElimByBomb = _isElimByFireWork = true;
                break;
            case ElementType.Waffle:
            case ElementType.Table:
            case ElementType.CuckooClock:
            case ElementType.Door:
            case ElementType.Statue:
            case ElementType.Button:
            case ElementType.Alternater:
            case ElementType.FireWork:
            case ElementType.Lamp:
            case ElementType.Telephone:
            case ElementType.MiceBox:
            case ElementType.AntiqueBox:
            case ElementType.Book:
            case ElementType.Treasure:
            case ElementType.RedCarpetRolls:
            case ElementType.CottonCandy:
            case ElementType.Mushroom:
            case ElementType.JamJar:
            case ElementType.PopcornBucket:
            case ElementType.BubbleNozzle:
            case ElementType.EndlessWell:
                _isSideElimByMatch = _isElimByBomb = _isElimByFireWork = true;
                break;
            case ElementType.Umbrella:
                // Collects the colours of the matches beside it; a bomb only shakes it.
                _isSideElimByMatch = _isElimByFireWork = _allowMultiSideElim = true;
                break;
            case ElementType.Lock:
                // Opened only by a match of its colour beside it.
                _isSideElimByMatch = true;
                break;
            case ElementType.Stone:
                // Cracked (below full hp) it also breaks beside a match; the engine sets that on its first hit.
                _isElimByBomb = _isElimByFireWork = true;
                _isSideElimByMatch = _hp < GameConfig.GetMaxHP(_type);
                break;
            case ElementType.CottonCandyCreator:
            case ElementType.PowerSupply:
            case ElementType.Lampe:
            case ElementType.Fairy:
            case ElementType.FairyDestination:
            case ElementType.Lollipop:
                _isSteady = true;
                break;
        }
        // The level editor sets no hp for these: they start full. An umbrella's hp is its colours.
        if (_type == ElementType.Umbrella)
        {
            int colors = _subType > 3 ? 7 : _subType > 1 ? 6 : 5;
            for (int i = 1; i <= colors; i++)
            {
                _umbrellaColorsToGet.Add((ElementColor)i);
            }
            _hp = colors;
        }
        else if (_type == ElementType.Lamp || _type == ElementType.CuckooClock)
        {
            _hp = GameConfig.GetMaxHP(_type);
        }
        // Loose blockers (they fall but never swap or match) are heavy: they don't fill a fill cell.
        _isHeavy = _isMovable && !_isSwappable;
        // Closed alternaters take no hits, nor do telephones but the ringing one (GridModel.SortPieces frees the first).
        _isInvincible = (_type == ElementType.Alternater && _subType == 0) || _type == ElementType.Telephone;
        _maxHp = System.Math.Max(GameConfig.GetMaxHP(_type, _subType), _hp);
    }

    /// <summary>
    /// One hit: trigger elements count down, everything else loses one hp (the hp setter ignores
    /// steady items).
    /// </summary>
    public void Eliminate()
    {
        if (_isInvincible)
        {
            return;
        }
        if (IsTriggerType(_type))
        {
            _triggerCD--;
            return;
        }
        hp = _hp - 1;
    }

    public void ResetTriggerCD()
    {
        _triggerCD = _maxHp;
    }

    public string GetMatchKey()
    {
        return _color.ToString();
    }

    public bool CanDyeing()
    {
        return (IsJellyOrMarkedJelly || (isBomb && !isColorBomb)) && _color != ElementColor.MagicMirror;
    }

    public bool CanBubbleWrapped()
    {
        return isMovable && !isRanged;
    }

    public override bool CanUseProp(PropsType propType)
    {
        // UseSpoonCmd opens invincible ones first, and lawnmowers and train carriages take it their own way.
        if (propType != PropsType.Spoon || isSteady || isDead)
        {
            return false;
        }
        return isElimByBomb || isElimByFireWork || isSideElimByMatch
            || _type == ElementType.Lawnmower || _type == ElementType.TrainCarriage;
    }

    /// <summary>
    /// The lowest position weight this element has stood on, or -1. It keeps elements from
    /// flowing back to cells of higher weight.
    /// </summary>
    public int GetMinPosWeight(CellModel cell)
    {
        return _minPosWeight;
    }

    public void UpdateMinPosWeight(CellModel cell)
    {
        if (cell == null)
        {
            return;
        }
        if (_minPosWeight == -1 || cell.posWeight < _minPosWeight)
        {
            _minPosWeight = cell.posWeight;
        }
    }

    public void SwapMinPosWeights(ElementModel other)
    {
        if (other == null)
        {
            return;
        }
        int tmp = _minPosWeight;
        _minPosWeight = other._minPosWeight;
        other._minPosWeight = tmp;
    }

    public override string ToString()
    {
        return _name + ":" + _row + "_" + _col;
    }
    #endregion
}
