namespace LevelEditor
{
    using UnityEngine;

    using QuabeRex.Utils;

    public class LECellBorder : MonoBehaviour
    {
        // A row border lies between two cells of a row, so its bar stands upright; a column border lies flat.
        public void Deserialize(MTJSONObject data, bool isRowBorder)
        {
            bool isSteady = data.GetBool("isSteady", true);
            int hp = data.GetInt("hp", 0);

            SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();
            if (spRenderer == null)
            {
                spRenderer = gameObject.AddComponent<SpriteRenderer>();
            }
            string spriteName = isSteady ? "LECellBorder" : "LECellBorder_" + hp;
            spRenderer.sprite = LEAssets.current != null ? LEAssets.current.GetSprite(spriteName) : null;
            transform.localEulerAngles = new Vector3(0f, 0f, isRowBorder ? 90f : 0f);
        }
    }
}
