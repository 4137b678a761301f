/// <summary>
/// How a popup panel was closed: Close, OK or Goto.
/// </summary>
public enum PopupPanelCloseType
{
    Close,
    OK,
    Goto,
}
