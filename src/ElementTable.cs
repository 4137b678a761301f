/// <summary>
/// An Element subclass that declares nothing of its own.
/// </summary>
public class ElementTable : Element
{
}
