using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// The player's info bar (hearts, coins, stars) of the scene's UI: the scene sets its base
/// parameters, and a visit shows its own parameters over them until hidden.
/// </summary>
public class UserInfo : MonoBehaviour
{
    public static UserInfo Current { get; private set; }

    public GoldPropertyView goldPropertyView;
    public EnergyPropertyView energyPropertyView;
    public StarPropertyView starPropertyView;
    public Transform goldIcon;

    private UserInfoParams _baseParams;
    private readonly List<UserInfoParams> _shownParams = new List<UserInfoParams>();

    private UserInfoParams CurrParams
    {
        get { return _shownParams.Count > 0 ? _shownParams[_shownParams.Count - 1] : _baseParams; }
    }

    public bool IsActive
    {
        get { return CurrParams != null && CurrParams.IsActive(); }
    }

    void Awake()
    {
        Current = this;
        UpdateView();
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    /// <summary>
    /// Hours, minutes and seconds of the time left, e.g. 3725 gives 01:02:05.
    /// </summary>
    public static string FormatUnlimitedTime(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / TimeUtil.SECONDS_PER_HOUR, seconds % TimeUtil.SECONDS_PER_HOUR / 60, seconds % 60);
    }

    public void SetBase(UserInfoParams infoParams)
    {
        _baseParams = infoParams;
        UpdateView();
    }

    public void Show(UserInfoParams infoParams)
    {
        _shownParams.Remove(infoParams);
        _shownParams.Add(infoParams);
        UpdateView();
    }

    public void Hide(UserInfoParams infoParams)
    {
        if (_shownParams.Remove(infoParams))
            UpdateView();
    }

    /// <summary>
    /// On a scene change: parameters shown over the base and deliveries still in flight are dropped.
    /// </summary>
    public void Reset()
    {
        _shownParams.Clear();
        goldPropertyView.ClearDelayValues();
        energyPropertyView.ClearDelayValues();
        starPropertyView.ClearDelayValues();
        UpdateView();
    }

    public Vector3 GetStarViewPos(Transform space)
    {
        return space.InverseTransformPoint(starPropertyView.icon.position);
    }

    private void UpdateView()
    {
        UserInfoParams infoParams = CurrParams;
        bool active = infoParams != null;
        goldPropertyView.gameObject.SetActive(active && infoParams.showGold);
        energyPropertyView.gameObject.SetActive(active && infoParams.showHeart);
        starPropertyView.gameObject.SetActive(active && infoParams.showStar);
        if (!IsActive)
            return;
        goldPropertyView.UpdateView();
        energyPropertyView.UpdateView();
        starPropertyView.UpdateView();
    }
}
