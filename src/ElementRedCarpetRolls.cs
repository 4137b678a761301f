/// <summary>
/// An empty Element subclass; all of its behaviour comes from Element.
/// </summary>
public class ElementRedCarpetRolls : Element
{
}
