/*
 * Marks a cell as holding jam, with no data of its own beyond the cell-level key "Jam" set to
 * true, so any two jam properties are equal and the view is just the fixed jam sprite.
 */
namespace LevelEditor
{
    using System.Collections.Generic;
    using UnityEngine;

    using QuabeRex.Utils;

    public class LEJam : LECellProperty
    {
        public LEJam()
        {

        }

        public override string PropertyName()
        {
            return "Jam";
        }

        public override bool Equals(LECellProperty other)
        {
            return other is LEJam;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LEJam jam = other as LEJam;
            if (jam == null)
            {
                return false;
            }

            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            MTJSONObject isJam = cellData["Jam"];

            // The key has a capital J; a value that is present but false counts as no jam.
            return isJam != null && isJam.b;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            MTJSONObject isJam = cellData["Jam"];
            if (isJam != null && isJam.b)
            {
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            cellData.Set("Jam", true);

            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("Jam");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LEJam"));

            base.UpdateView();
        }
    }
}
