/*
 * Serializable set of flags choosing which user bar items (heart, gold and star) and their plus
 * buttons are shown.
 */
using UnityEngine;

[System.Serializable]
public class UserInfoParams {
    public bool showHeart = false;
    public bool showHeartPlus = false;
    public bool showGold = false;
    public bool showGoldPlus = false;
    public bool showStar = false;

    private UserInfoParams(bool showHeart_, bool showHeartPlus_, bool showGold_,
                            bool showGoldPlus_, bool showStar_)
    {
        showHeart = showHeart_;
        showHeartPlus = showHeartPlus_;
        showGold = showGold_;
        showGoldPlus = showGoldPlus_;
        showStar = showStar_;
    }

    public UserInfoParams( bool setAll) : this(setAll, setAll, setAll, setAll, setAll)
    {
    }

    /// <summary>
    /// Sets heart, gold and star from the first flag and the two plus buttons from the second.
    /// </summary>
    public UserInfoParams(bool setAllView, bool setAllViewPlus) : this(setAllView, setAllViewPlus, setAllView, setAllViewPlus,
        setAllView)
    {
    }

    /// <summary>
    /// The plus-button flags do not count; the set is active when any main item is shown.
    /// </summary>
    public bool IsActive()
    {
        return showHeart || showGold || showStar;
    }

    override public string ToString()
    {
        return string.Format(
            "[UserInfoParams]showHeart = {0}, showHeartPlus = {1}, showGold = {2}, showGoldPlus = {3}, showStar = {4}",
            showHeart, showHeartPlus, showGold, showGoldPlus, showStar);
    }
}
