/// <summary>
/// Derives from Element without adding any members or overrides.
/// </summary>
public class ElementLamp : Element
{
}
