/// <summary>
/// A popup panel type that adds no members of its own.
/// </summary>
public class MorePropBuyPanel : PopupPanel
{
}
