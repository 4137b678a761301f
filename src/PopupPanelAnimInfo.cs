/*
 * Bundles a popup panel's Type with its url, data, trackV3 and trackV4 values.
 */
using System;

public class PopupPanelAnimInfo
{
    public Type popupPanelType;
    public string url;
    public object data;
    public int trackV3;
    public string trackV4;
}
