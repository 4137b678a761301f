/*
 * Marks a cell as a level exit, stored as "isExit": true in the cell JSON and carrying no other
 * data, so any two exits are equal and copying only checks the type. In the grid the exit sprite
 * sits 0.7 from the cell center toward the side given by the cell's direction and is turned to
 * match; OnCellDirectionChanged redraws it whenever that direction changes.
 */
namespace LevelEditor
{
    using System.Collections.Generic;
    using UnityEngine;

    using QuabeRex.Utils;

    public class LEExit : LECellProperty
    {
        public LEExit()
        {

        }

        public override string PropertyName()
        {
            return "Exit";
        }

        public override bool Equals(LECellProperty other)
        {
            return other is LEExit;
        }

        public override void OnCellDirectionChanged(Direction direction)
        {
            UpdateView();
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LEExit exit = other as LEExit;
            if (exit == null)
            {
                return false;
            }

            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            MTJSONObject isExit = cellData["isExit"];

            // A key that is present but false counts as no exit.
            return isExit != null && isExit.b;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            MTJSONObject isExit = cellData["isExit"];
            if (isExit != null && isExit.b)
            {
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            // Only true is ever written; removing the key is left to RemoveSelfFromCellData.
            cellData.Set("isExit", true);

            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("isExit");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LEExit"));

            Vector3 rotation = new Vector3(0, 0, 0);
            if (!isUI)
            {
                Vector3 position = new Vector3(0, 0, transform.localPosition.z);

                // Example: direction Up puts the sprite at y 0.7, turned 180 degrees; Down and any
                // other value use y -0.7 with no turn. In the UI only the rotation is applied.
                switch (cellView.direction)
                {
                    case Direction.Up:
                        position.y = 0.7f;
                        rotation.z = 180;
                        break;
                    case Direction.Left:
                        position.x = -0.7f;
                        rotation.z = 270;
                        break;
                    case Direction.Right:
                        position.x = 0.7f;
                        rotation.z = 90;
                        break;
                    default:
                        position.y = -0.7f;
                        rotation.z = 0;
                        break;
                }

                transform.localPosition = position;
            }

            transform.localEulerAngles = rotation;

            base.UpdateView();
        }
    }
}
