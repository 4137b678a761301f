using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button whose highlight covers every image under it, not one target graphic.
/// </summary>
public class HighLightButton : Button
{
    private Image[] _targetImages = new Image[0];

    /// <summary>
    /// Re-reads the images under the button; called after its icon is replaced.
    /// </summary>
    public void InitTargetImage()
    {
        _targetImages = GetComponentsInChildren<Image>(true);
    }
}
