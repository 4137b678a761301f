/*
 * Mesh effect that writes each vertex's position within the strip, as a 0 to 1 fraction, into the
 * red and green vertex color channels, keeping blue and alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStripbg : BaseMeshEffect
{
    public int stripWidth =- 1;
    public int stripHeight = -1;
    public int stripOffsetX = 0;
    public int stripOffsetY = 0;
    [SerializeField]
    private RectTransform _trans;

    public override void ModifyMesh(VertexHelper vh)
    {
        // The strip size is never smaller than the rect, so the default of -1 means the rect size.
        float width = stripWidth < _trans.rect.width ? _trans.rect.width : stripWidth;
        float height = stripHeight < _trans.rect.height ? _trans.rect.height : stripHeight;
        UIVertex vertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);
            float curX = (vertex.position.x + stripOffsetX % width )/width +0.5f;
            float curY = (vertex.position.y + stripOffsetY % height)/ height + 0.5f;
            float localX = Mathf.Repeat(curX, 1);
            float localY = Mathf.Repeat(curY, 1);

            // Mathf.Repeat maps an exact 1 to 0, so the unwrapped value is kept when the wrapped
            // one is 0. That way curX 1.0 stays 1, while 1.25 becomes 0.25.
            if (curX * localX != 0)
            {
                curX = localX;
            }

            if (curY * localY != 0)
            {
                curY = localY;
            }

            vertex.color = new Color(curX,curY, vertex.color.b,vertex.color.a);
            vh.SetUIVertex(vertex, i);
        }
    }
}
