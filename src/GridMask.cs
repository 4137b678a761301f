using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stencil mask of the board: masked objects draw only inside the shown cells. The mask writes
/// its stencil value over the cells; a masked object's renderers test for that value.
/// </summary>
public class GridMask : MonoBehaviour
{
    public const int STENCIL = 1;
    // Unity's CompareFunction values: Equal draws inside the mask, Always everywhere.
    private const int COMPARE_EQUAL = 3;
    private const int COMPARE_ALWAYS = 8;

    private readonly List<GridPosition> _positions = new List<GridPosition>();

    public void MaskGameObject(GameObject go)
    {
        SetStencilComp(go, COMPARE_EQUAL);
    }

    public void UnmaskGameObject(GameObject go)
    {
        SetStencilComp(go, COMPARE_ALWAYS);
    }

    private static void SetStencilComp(GameObject go, int comp)
    {
        if (go == null)
            return;
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            Material m = r.material;
            m.SetInt("_Stencil", STENCIL);
            m.SetInt("_StencilComp", comp);
        }
    }

    /// <summary>
    /// A sprite material that writes the stencil value (isMask) or draws only where it is set.
    /// </summary>
    public Material CreateSpriteMask(bool isMask, int stencil)
    {
        Material m = new Material(Shader.Find("Sprites/Default"));
        m.SetInt("_Stencil", stencil);
        m.SetInt("_StencilComp", isMask ? COMPARE_ALWAYS : COMPARE_EQUAL);
        m.SetInt("_StencilOp", isMask ? 2 : 0);
        return m;
    }

    /// <summary>
    /// Opens the mask over these cells only.
    /// </summary>
    public void Show(List<GridPosition> positions)
    {
        _positions.Clear();
        _positions.AddRange(positions);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _positions.Clear();
        gameObject.SetActive(false);
    }
}
