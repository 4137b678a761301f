/// <summary>
/// An Element subclass declaring nothing beyond what Element provides.
/// </summary>
public class ElementDoor : Element
{
}
