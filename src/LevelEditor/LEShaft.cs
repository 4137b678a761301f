/*
 * A stateless cell property that marks a cell as a shaft. While attached it hides the cell's tile
 * and shows it again on removal. It is saved as a boolean "isShaft" flag on the cell data. Its
 * sprite rotation follows the owning cell's direction, so a direction change re-renders it.
 */
using UnityEngine;

namespace LevelEditor
{
    public class LEShaft : LECellProperty
    {
        public override string PropertyName()
        {
            return "Shaft";
        }

        public override bool Equals(LECellProperty other)
        {
            // A shaft has no fields, so any two shafts are equal.
            return other is LEShaft;
        }

        public override void OnAddToCell()
        {
            // The base hook runs first on both add and remove, and the tile is toggled only when a
            // cell view is present.
            base.OnAddToCell();
            LECellView view = cellView;
            if (view != null)
            {
                view.SetTileVisible(false);
            }
        }

        public override void OnRemoveFromCell()
        {
            base.OnRemoveFromCell();
            LECellView view = cellView;
            if (view != null)
            {
                view.SetTileVisible(true);
            }
        }

        public override void OnCellDirectionChanged(QuabeRex.Utils.Direction direction)
        {
            UpdateView();
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LEShaft otherShaft = other as LEShaft;
            if (otherShaft == null)
            {
                return false;
            }
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            // A flag that is present but false counts as no shaft.
            var data = cellData["isShaft"];
            return data != null && data.b;
        }

        public override bool Deserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject shaftData = cellData["isShaft"];
            if (shaftData != null && shaftData.b)
            {
                return base.Deserialize(cellData);
            }
            return false;
        }

        public override bool Serialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            // This always writes true; the flag is taken away by deleting the key in
            // RemoveSelfFromCellData.
            cellData.Set("isShaft", true);
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(QuabeRex.Utils.MTJSONObject cellData)
        {
            cellData.Remove("isShaft");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LEShaft", false));

            Vector3 localEulerAngles = new Vector3(0, 0, 0);
            // UI previews stay unrotated. In a cell, Up gives 180, Left 270, Right 90, and Down or
            // anything else 0, the same mapping LETeleporter uses.
            if (!isUI)
            {
                switch (cellView.direction)
                {
                    case QuabeRex.Utils.Direction.Up:
                        localEulerAngles.z = 180;
                        break;
                    case QuabeRex.Utils.Direction.Left:
                        localEulerAngles.z = 270;
                        break;
                    case QuabeRex.Utils.Direction.Right:
                        localEulerAngles.z = 90;
                        break;
                    default:
                        localEulerAngles.z = 0;
                        break;
                }
            }
            transform.localEulerAngles = localEulerAngles;
            base.UpdateView();
        }
    }
}
