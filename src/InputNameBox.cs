using System;
using UnityEngine.UI;

/// <summary>
/// Box where the user names a map object.
/// </summary>
public class InputNameBox : PopupPanel
{
    public InputField input;

    public void OnClick()
    {
        throw new NotImplementedException();
    }
}
