using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup that opens a gift box and flies its awards to the property views.
/// </summary>
public class OpenGiftView : PopupPanel
{
    public class Data
    {
        public List<SystemAwardItem> awards;
        public Transform boxTransform;
        public PropertyViewDelayInfo<int> goldDelayInfo;
        public PropertyViewDelayInfo<EnergyStruct> energyDelayInfo;
        public PropertyViewDelayInfo<int> starDelayInfo;

        public Data(List<SystemAwardItem> awards, Transform boxTransform, PropertyViewDelayInfo<int> goldDelayInfo,
            PropertyViewDelayInfo<EnergyStruct> energyDelayInfo, PropertyViewDelayInfo<int> starDelayInfo = null)
        {
            this.awards = awards;
            this.boxTransform = boxTransform;
            this.goldDelayInfo = goldDelayInfo;
            this.energyDelayInfo = energyDelayInfo;
            this.starDelayInfo = starDelayInfo;
        }
    }

    // Seconds the box takes to open before the awards land on the property views.
    public float openTime = 1.5f;

    private Data _data;
    private float _timeLeft;

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        _data = _popupPanelAnimInfo.data as Data;
        _timeLeft = openTime;
    }

    void Update()
    {
        if (_data == null || IsHide())
            return;
        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0)
            Finish();
    }

    /// <summary>
    /// A tap on the overlay lands the awards at once.
    /// </summary>
    public override void BoxOverlayClick()
    {
        if (_data != null && !IsHide())
            Finish();
    }

    private void Finish()
    {
        UserInfo info = UserInfo.Current;
        if (info != null)
        {
            if (_data.goldDelayInfo != null)
                info.goldPropertyView.RemoveDelayInfo(_data.goldDelayInfo);
            if (_data.energyDelayInfo != null)
                info.energyPropertyView.RemoveDelayInfo(_data.energyDelayInfo);
            if (_data.starDelayInfo != null)
                info.starPropertyView.RemoveDelayInfo(_data.starDelayInfo);
        }
        PopupPanelManager.Current.HideBox(this);
    }
}
