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
}
