using UnityEngine;

/// <summary>
/// The frame drawn around the board; borderRange is its rectangle in world units.
/// </summary>
public class GridBorder : MonoBehaviour
{
    public Rect borderRange;
}
