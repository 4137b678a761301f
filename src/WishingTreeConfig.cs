/*
 * Loads the wishing tree's tap stages from config and derives each stage's tap range and ribbon
 * index range. Stages are processed in the order the dictionary enumerates them, and each starts
 * one tap after the previous stage's maximum. Ribbon indices continue across stages of the same
 * tree version but restart at 0 when the version changes. GetCurTreeConfigItem then maps a tap
 * count to its stage.
 */
using QuabeRex;
using QuabeRex.Utils;

public class WishingTreeConfig {
    private static WishingTreeConfig _instance;
    public WishingTreeConfigItem[] items = new WishingTreeConfigItem[0];

    public WishingTreeConfig () {
    }

    public static WishingTreeConfig Current {
        get {
            if (_instance == null) {
                _instance = new WishingTreeConfig ();
            }
            return _instance;
        }
    }

    public void Init () {
        var json = Singleton<GameConfig>.Instance.GetConfig (WishingTreeEnums.fileNames[0]).dict;
        if (json != null) {
            var rootEnumerator = json.GetEnumerator ();
            rootEnumerator.MoveNext ();
            var levelsJson = rootEnumerator.Current.Value.dict;
            if (levelsJson.Count > 0) {
                int idx = 0;
                items = new WishingTreeConfigItem[levelsJson.Count];
                var e = levelsJson.GetEnumerator ();
                // The first stage starts at tap 1.
                int lastMaxTaps = 1;
                WishingTreeConfigItem lastItem = null;
                while (e.MoveNext ()) {
                    var conf = e.Current.Value;

                    var wishingtreeConfigItem = new WishingTreeConfigItem (conf);
                    wishingtreeConfigItem.minTaps = lastMaxTaps;
                    lastMaxTaps = wishingtreeConfigItem.maxTaps + 1;

                    if (lastItem == null || lastItem.treeVersion != wishingtreeConfigItem.treeVersion) {
                        wishingtreeConfigItem.realRibbonCountMin = 0;
                    }
                    if (lastItem != null && lastItem.treeVersion == wishingtreeConfigItem.treeVersion) {
                        wishingtreeConfigItem.realRibbonCountMin = lastItem.realRibbonCountMax + 1;
                    }
                    // The number of ribbons in a stage is the tap span divided by tapsPerRibbon,
                    // using integer division. For example, a stage with maxTaps 10 and
                    // tapsPerRibbon 5 gets minTaps 1, span 10 and ribbons 0..1. The next stage of
                    // the same version with maxTaps 25 gets minTaps 11, span 15 and ribbons 2..4.
                    wishingtreeConfigItem.realRibbonCountMax = wishingtreeConfigItem.realRibbonCountMin + (wishingtreeConfigItem.maxTaps - wishingtreeConfigItem.minTaps + 1) / wishingtreeConfigItem.tapsPerRibbon - 1;
                    items[idx] = wishingtreeConfigItem;
                    lastItem = wishingtreeConfigItem;
                    idx++;
                }

            } else {
                MTDebug.LogError ("WishingTreeConfig::Init: Config has no items.");
            }
        } else {
            MTDebug.LogError ("WishingTreeConfig::Init: Config is null.");
        }
    }

    /// <summary>
    /// Returns the first stage whose maxTaps is strictly greater than taps, so a count equal to a
    /// stage's maxTaps selects the next stage. With maxTaps 10 and 25, taps 10 gives the second
    /// stage; returns null when no stage matches.
    /// </summary>
    public WishingTreeConfigItem GetCurTreeConfigItem (int taps) {
        foreach (var item in items) {
            if (item.maxTaps > taps) {
                return item;
            }
        }
        return null;
    }
}

public class WishingTreeConfigItem {
    public int treeVersion;
    public int tapsPerRibbon;
    public int minTaps;
    public int maxTaps;
    public int realRibbonCountMin;
    public int realRibbonCountMax;

    public WishingTreeConfigItem (MTJSONObject jsonObj) {
        // MaxTaps is read as a string; a missing or non-numeric value means an unbounded stage of
        // int.MaxValue.
        var str = jsonObj.GetString("MaxTaps", string.Empty);
        if (!int.TryParse (str, out maxTaps)) {
            maxTaps = int.MaxValue;
        }
        // A missing version or taps-per-ribbon value defaults to 0.
        treeVersion = jsonObj.GetInt ("TreeVersion", 0);
        tapsPerRibbon = jsonObj.GetInt ("TapsPerRibbon", 0);
    }
}
