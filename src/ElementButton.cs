/// <summary>
/// An Element subclass that adds no members of its own.
/// </summary>
public class ElementButton : Element
{
}
