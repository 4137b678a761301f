/// <summary>
/// Ways a popup panel is shown: Default, Normal or Recover.
/// </summary>
public enum PopupPanelWayType
{
    Default,
    Normal,
    Recover,
}
