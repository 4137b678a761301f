/*
 * Holds the configured spawn weight for each element prototype and derives from it the colors in
 * play and the per-color Jelly weights. InitElemWeights must run first. The shared color list it
 * builds is later used to expand generic prototypes and to seed the common generator.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeightedItems {
    //Basically a dictionary but we need some additional controll on indexes
    public List<KeyValuePair<ElementPrototype, int>> elemWeights;//Base: 100
    private List<ElementColor> _sharedColors;

    public WeightedItems() {
        _sharedColors = new List<ElementColor>();
        elemWeights = new List<KeyValuePair<ElementPrototype, int>>();
    }

    public List<ElementColor> SharedColors {
        get {return _sharedColors;}
    }

    public void InitElemWeights(Dictionary<ElementConfig, int> defaultWeights, ElementPrototypeHelper epHelper) {
        var weight = defaultWeights.GetEnumerator();

        while (weight.MoveNext()) {
            ElementConfig ec = weight.Current.Key;
            ElementPrototype ep = epHelper.GetSharedPrototype(ec);
            elemWeights.Add(new KeyValuePair<ElementPrototype, int>(ep, weight.Current.Value));
            // A color joins the shared list the first time it appears with a positive weight. None
            // is never added, and the order follows the dictionary's enumeration.
            if (ep.Color != ElementColor.None && !_sharedColors.Contains(ep.Color)) {
                if (weight.Current.Value > 0) {
                    _sharedColors.Add(ep.Color);
                }
            }
        }
    }

    /// <summary>
    /// Sums weights per color over Jelly and MarkedJelly, so a Jelly of weight 30 and a MarkedJelly
    /// of weight 10 in the same color give 40.
    /// </summary>
    public Dictionary<ElementColor, int> GetJellyColorWeights() {
        Dictionary<ElementColor, int> tmp = new Dictionary<ElementColor, int>();
        for (int i = 0; i < elemWeights.Count; ++i) {
            ElementPrototype ep = elemWeights[i].Key;
            // Other element types are ignored, even when they carry a color.
            if (ep.Type == ElementType.Jelly || ep.Type == ElementType.MarkedJelly) {
                if (tmp.ContainsKey(ep.Color)) {
                    tmp[ep.Color] += elemWeights[i].Value;
                }else {
                    tmp.Add(ep.Color, elemWeights[i].Value);
                }
            }

        }
        return tmp;
    }

    public Dictionary<ElementColor, ElementColorPairWeight> GetJellyColorWeightsWithMarkedJelly() {
        Dictionary<ElementColor, ElementColorPairWeight> tmp = new Dictionary<ElementColor, ElementColorPairWeight>();
        for (int i = 0; i < elemWeights.Count; ++i) {
            ElementPrototype ep = elemWeights[i].Key;
            if (ep.Type == ElementType.Jelly || ep.Type == ElementType.MarkedJelly) {
                ElementColorPairWeight myPW = null;
                if (!tmp.TryGetValue(ep.Color, out myPW)) {
                    myPW = new ElementColorPairWeight();
                    tmp.Add(ep.Color, myPW);
                }
                // In the same example, normalAndMarkedColorWeight becomes 40 and markedColorWeight
                // becomes 10.
                myPW.normalAndMarkedColorWeight += elemWeights[i].Value;
                if (ep.Type == ElementType.MarkedJelly) {
                    myPW.markedColorWeight += elemWeights[i].Value;
                }
            }
        }
        return tmp;
    }
}

public class ElementColorPairWeight {
    public int markedColorWeight;
    public int normalAndMarkedColorWeight;

    public ElementColorPairWeight() {
    }

    /// <summary>
    /// Picks marked with probability markedColorWeight divided by normalAndMarkedColorWeight. With
    /// 10 and 40, a draw of 0 to 9 out of 0 to 39 wins, which is a 25% chance. A zero marked weight
    /// returns false without drawing.
    /// </summary>
    public bool RandomMarked() {
        if (markedColorWeight == 0) {
            return false;
        }
        return Random.Range(0, normalAndMarkedColorWeight) < markedColorWeight;
    }
}
