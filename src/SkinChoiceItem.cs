using System;
using UnityEngine;

/// <summary>
/// One skin choice of the skin customize panel.
/// </summary>
public class SkinChoiceItem : MonoBehaviour
{
    public void OnClick()
    {
        throw new NotImplementedException();
    }
}
