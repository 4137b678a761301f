/*
 * Marks a level-editor cell as disabled. The property carries no data; it hides the cell's tile
 * while attached and shows it again when removed. It is stored as "enable": false in the cell
 * JSON, and only that false value is read back as this property.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Utils;

namespace LevelEditor
{
    public class LEDisable : LECellProperty
    {
        public LEDisable()
        {

        }

        public override string PropertyName()
        {
            return "Disable";
        }

        public override bool Equals(LECellProperty other)
        {
            // With no fields, any two disable properties are equal.
            return other is LEDisable;
        }

        public override void OnAddToCell()
        {
            base.OnAddToCell();
            // This runs after the base hook, and a missing cell view is skipped; removal mirrors
            // it by showing the tile again.
            var cell = cellView;
            if (cell != null)
            {
                cell.SetTileVisible(false);
            }
        }

        public override void OnRemoveFromCell()
        {
            base.OnRemoveFromCell();
            var cell = cellView;
            if (cell != null)
            {
                cell.SetTileVisible(true);
            }
        }

        public override bool CopyFrom(LECellProperty other)
        {
            var property = other as LEDisable;
            if (property == null) { return false; }

            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            var valueJson = cellData["enable"];

            // A missing key or "enable": true does not create this property.
            return valueJson != null && valueJson.b == false;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            var valueJson = cellData["enable"];

            if (valueJson != null && valueJson.b == false)
            {
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            // The key is written at the cell's top level; RemoveSelfFromCellData deletes it again.
            cellData.Set("enable", false);
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("enable");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LEDisable"));
            base.UpdateView();
        }
    }
}
