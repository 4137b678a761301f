using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the object's image in to AlpValue or out to transparent. The fades are immediate.
/// </summary>
public class ImageFade : MonoBehaviour
{
    public float AlpValue { get; set; }

    public void FadeInAnim(Action onFinished, bool fromTransparent)
    {
        SetAlpha(AlpValue);
        if (onFinished != null)
            onFinished();
    }

    /// <summary>
    /// False when there is nothing to fade out.
    /// </summary>
    public bool FadeOutAnim(Action onFinished)
    {
        SetAlpha(0f);
        return false;
    }

    public void StopActionAnim()
    {
    }

    private void SetAlpha(float alpha)
    {
        Graphic graphic = GetComponent<Graphic>();
        if (graphic == null)
            return;
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
