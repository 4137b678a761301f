/*
 * Keeps one shared ElementPrototype per distinct type, color, subtype and hit points, so other
 * code can compare them and key dictionaries by instance. Every lookup that lands on a generic,
 * non-spawnable prototype registers it with an empty list. InitAllSpecialTypes later fills each
 * list with the concrete variants and points their CountedEp back to the generic one.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

public class ElementPrototypeHelper {
    List<ElementPrototype> singletonEelementPrototypes;
    /// <summary>
    /// Keys are compared by reference because ElementPrototype does not override Equals, which is
    /// why every caller must go through GetSharedPrototype.
    /// </summary>
    Dictionary<ElementPrototype, List<ElementPrototype>> _nonSpawnableTypes;

    public ElementPrototypeHelper() {
        singletonEelementPrototypes = new List<ElementPrototype>();
        _nonSpawnableTypes = new Dictionary<ElementPrototype, List<ElementPrototype>>();
    }

    public List<ElementPrototype> SharedPrototypes {
        get {return singletonEelementPrototypes;}
    }

    public ElementPrototype GetSharedPrototype(ElementConfig conf) {
        return GetSharedPrototype(conf.type, conf.color, conf.subType, conf.hp);
    }

    public ElementPrototype GetSharedPrototype(ElementType type, ElementColor color, int subType = 0, int hp = 1) {
        // A MusicNote with subtype 0 carries its variant in the color argument: a color whose
        // numeric value is 2 becomes subtype 2 with color None.
        if (type == ElementType.MusicNote && subType == 0) {
            subType = (int)color;
            color = ElementColor.None;
        }
        ElementPrototype ep = null;
        // Linear search over all cached prototypes, matching on all four fields including hp; a
        // miss creates and caches a new one.
        for (int i = 0; i < singletonEelementPrototypes.Count; ++i) {
            if (singletonEelementPrototypes[i].DeepMatches(type, color, subType, hp)) {
                ep = singletonEelementPrototypes[i];
                break;
            }
        }
        if (ep == null) {
            //new ep
            ep = ElementPrototype.Create(type, color, subType, hp);
            singletonEelementPrototypes.Add(ep);
        }
        if (ep.IsNotSpawnable) {
            RegisterNonspawnableEP(ep);
        } else if (ep.Type == ElementType.MusicNote) {
            RegisterNonspawnableEP(GetSharedPrototype(ElementType.MusicNote, ElementColor.None, 0, 1));
        }
        return ep;
    }

    private void RegisterNonspawnableEP(ElementPrototype specialEP) {
        if (!_nonSpawnableTypes.ContainsKey(specialEP)) {
            _nonSpawnableTypes.Add(specialEP, new List<ElementPrototype>());
        }
    }

    /// <summary>
    /// Returns the live variant list, or null when ep was never registered as non-spawnable.
    /// </summary>
    public List<ElementPrototype> GetSpawnablePrototypes(ElementPrototype ep) {
        List<ElementPrototype> result;
        _nonSpawnableTypes.TryGetValue(ep, out result);
        return result;
    }

    //set members for each unspawnable eps, it may require shared color
    public void InitAllSpecialTypes(List<ElementColor> sharedColors) {
        // Each colored generic gets one variant per shared color, with the same subtype and hp.
        // MusicNote gets subtypes 1 to 3 with its own color and hp. Each variant's CountedEp then
        // points to the generic; a variant already linked elsewhere is logged and relinked. An
        // empty shared color list leaves the list empty and logs an error.
        var ite = _nonSpawnableTypes.GetEnumerator();
        while (ite.MoveNext()) {
            var ep = ite.Current.Key;
            var list = ite.Current.Value;
            switch (ep.Type) {
                case ElementType.Jelly:
                case ElementType.Bomb:
                case ElementType.Gift:
                case ElementType.Fish:
                case ElementType.WaterPot:
                case ElementType.Key:
                case ElementType.MarkedJelly:
                    for (int i = 0, imax = sharedColors.Count; i < imax; ++i) {
                        list.Add(GetSharedPrototype(ep.Type, sharedColors[i], ep.SubType, ep.Hp));
                    }
                    break;
                case ElementType.MusicNote:
                    for (int i = 1; i < 4; ++i) {
                        list.Add(GetSharedPrototype(ep.Type, ep.Color, i, ep.Hp));
                    }
                    break;
            }
            if (list.Count == 0) {
                MTDebug.LogError("None valid ep found");
            }
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].CountedEp != null) {
                    MTDebug.LogError("seriously? countedEp");
                }
                list[i].CountedEp = ep;
            }
        }
    }
}
