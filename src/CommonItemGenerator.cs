using System.Collections.Generic;

/// <summary>
/// Once the manager enables it, every generator drops plain jellies of the shared colours.
/// </summary>
public class CommonItemGenerator
{
    private List<ElementColor> _colors;

    public CommonItemGenerator(List<ElementColor> colors)
    {
        _colors = colors;
    }

    public ElementModel GenerateElementModel()
    {
        ElementColor color = ElementColor.None;
        if (_colors != null && _colors.Count > 0)
        {
            color = _colors[UnityEngine.Random.Range(0, _colors.Count)];
        }
        return ElementModel.CreateJelly(color);
    }
}
