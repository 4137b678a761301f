/// <summary>
/// Values naming how the skin customize panel is entered: Edit or LongPress.
/// </summary>
public enum SkinCustomizePanelEntry
{
    Edit,
    LongPress,
}
