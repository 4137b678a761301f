/*
 * UI Graphic that draws nothing. Each mesh population override clears its vertex output, so the
 * component keeps a Graphic's rect without rendering geometry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Hitbox : Graphic
{
    protected override void OnFillVBO(List<UIVertex> vbo)
    {
        vbo.Clear();
    }

    protected override void OnPopulateMesh(Mesh m)
    {
        m.Clear(false);
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }

}
