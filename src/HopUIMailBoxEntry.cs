using System;
using UnityEngine;

/// <summary>
/// The mail box button of the map UI.
/// </summary>
public class HopUIMailBoxEntry : MonoBehaviour
{
    public void Show(bool withAnim)
    {
        throw new NotImplementedException();
    }

    public void Hide(bool withAnim)
    {
        throw new NotImplementedException();
    }
}
