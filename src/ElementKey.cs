/// <summary>
/// An Element subclass with no members of its own.
/// </summary>
public class ElementKey : Element
{
}
