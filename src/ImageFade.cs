using System;
using UnityEngine;

/// <summary>
/// Fades the object's image in to AlpValue or out to transparent.
/// </summary>
public class ImageFade : MonoBehaviour
{
    public float AlpValue { get; set; }

    public void FadeInAnim(Action onFinished, bool fromTransparent)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// False when there is nothing to fade out.
    /// </summary>
    public bool FadeOutAnim(Action onFinished)
    {
        throw new NotImplementedException();
    }

    public void StopActionAnim()
    {
        throw new NotImplementedException();
    }
}
