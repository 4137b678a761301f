/// <summary>
/// An Element subtype with an empty body, using only Element's behaviour.
/// </summary>
public class ElementCuckooClock : Element
{
}
