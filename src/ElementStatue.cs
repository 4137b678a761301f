/// <summary>
/// Element subclass with an empty body, adding no fields or methods.
/// </summary>
public class ElementStatue : Element
{
}
