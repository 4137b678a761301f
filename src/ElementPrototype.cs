/*
 * Describes one kind of board element by type, color, subtype and hit points, and decides once at
 * construction whether that combination is a generic, non-spawnable form. Instances are built only
 * through Create, and other code compares them with the match methods. CountedEp links a concrete
 * prototype back to the generic one it is counted under.
 */
using QuabeRex.Utils;

public class ElementPrototype {
    private ElementType type;
    private int subType;
    private ElementColor color;
    private int hp;

    /// <summary>
    /// Generic prototype this one is counted under; null until something assigns it.
    /// </summary>
    private ElementPrototype countedEP;
    private bool _notSpawnable;

    private ElementPrototype(ElementType etype, ElementColor ecolor, int sub, int elemHP) {
        type = etype;
        subType = sub;
        color = ecolor;
        hp = elemHP;
        countedEP = null;
        // Computed once here; the fields it reads never change afterwards, so the flag stays
        // valid.
        _notSpawnable = CannotSpawnElementPrototype();
    }

    //Properties
    public ElementType Type {
        get {
            return type;
        }
    }
    public int SubType {
        get {
            return subType;
        }
    }
    public ElementColor Color {
        get {
            return color;
        }
    }
    public int Hp {
        get {
            return hp;
        }
    }
    public ElementPrototype CountedEp {
        get {
            return countedEP;
        }
        set {
            countedEP = value;
        }
    }
    public bool IsNotSpawnable {
        get {return _notSpawnable;}
    }


    //Methods
    public static ElementPrototype Create(ElementType etype, ElementColor ecolor = ElementColor.None, int sub = 0, int elemHp = 1) {
        return new ElementPrototype(etype, ecolor, sub, elemHp);
    }

    /// <summary>
    /// Same as DeepMatches but ignores hit points.
    /// </summary>
    public bool ShallowMatches(ElementType etype, ElementColor ecolor, int sType) {
        return type == etype
            && color == ecolor
            && subType == sType;
    }

    public bool DeepMatches(ElementType etype, ElementColor ecolor, int sType, int hhp) {
        return type == etype
            && color == ecolor
            && subType == sType
            && hp == hhp;
    }

    /// <summary>
    /// True for a listed colored type whose color is None, or for a MusicNote with subtype 0. Every
    /// other combination is spawnable, including types not listed.
    /// </summary>
    private bool CannotSpawnElementPrototype() {
        switch (type) {
            case ElementType.Jelly:
            case ElementType.Bomb:
            case ElementType.Gift:
            case ElementType.Fish:
            case ElementType.WaterPot:
            case ElementType.Key:
            case ElementType.MarkedJelly:
                if (color == ElementColor.None) {
                    return true;
                }
                break;
            case ElementType.MusicNote:
                if (subType == 0) {
                    return true;
                }
                break;
        }
        return false;
    }

    public override string ToString () {
        // The placeholders are out of argument order and print type, color, subtype, then hp. When
        // countedEP is set, its own text is appended.
        string msg = string.Format("[ElementPrototype: {0}, {2}, Subtype:{1}, Hp:{3}]", Type, SubType, Color, Hp);
        if (_notSpawnable) {
            msg += "   (non-spawnable!)";
        }
        if (countedEP != null) {
            msg += "  Counts on:" + countedEP;
        }
        return msg;
    }
}
