using UnityEngine;

/// <summary>
/// Puts the renderers under its object on its sorting layer and order.
/// </summary>
public class SortingLayerHelper : MonoBehaviour
{
    public string sortingLayerName = "Default";
    public int sortingOrder;

    public void Refresh()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.sortingLayerName = sortingLayerName;
            r.sortingOrder = sortingOrder;
        }
    }
}
