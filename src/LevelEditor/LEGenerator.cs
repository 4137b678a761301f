/*
 * Marks a cell as a generator with a numeric ID, saved under "generatorId" in the cell JSON and
 * edited through a single number field. Equality and copying go by that ID alone. In the grid the
 * sprite is drawn half a cell from the center on the side opposite the cell's direction, rotated
 * to it, with the ID shown as a flag. OnCellDirectionChanged redraws it whenever the direction
 * changes.
 */
namespace LevelEditor
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    using QuabeRex.Utils;
    public class LEGenerator : LECellProperty
    {
        /// <summary>
        /// Stored as entered; Serialize always writes it, even when 0.
        /// </summary>
        [SerializeField]
        private int _id;
        public LEGenerator()
        {
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LEGenerator)
            {
                LEGenerator generator = other as LEGenerator;
                return generator._id == _id;
            }

            return false;
        }

        public override void OnCellDirectionChanged(Direction direction)
        {
            UpdateView();
        }

        public override string PropertyName()
        {
            return "Generator";
        }

        public override List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            // includeTitle is not consulted: the title and the ID field are always returned.
            List<RectTransform> viewList = base.GetPropertyInfoView(true);

            {
                PropertyInputView idView = PropertyViewManager.Current.CreateInputView();
                Action<string> idEndEdit = (string str) => { _id = idView.numberValue; };
                idView.SetView("ID", _id.ToString(), true, idEndEdit);
                viewList.Add(idView.transform);
            }

            return viewList;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LEGenerator generator = other as LEGenerator;
            if (generator == null)
            {
                return false;
            }

            _id = generator._id;

            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            // Only the key's presence is checked, not its value or kind.
            return cellData["generatorId"] != null;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            MTJSONObject generatorIdData = cellData["generatorId"];
            if (generatorIdData != null)
            {
                _id = generatorIdData.i;
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            cellData.Set("generatorId", _id);

            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("generatorId");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LEGenerator"));

            Vector3 rotation = new Vector3(0, 0, 0);
            if (!isUI)
            {
                Vector3 position = new Vector3(0, 0, transform.localPosition.z);

                // Opposite of LEExit: Up places the sprite at y -0.5 turned 180 degrees, Left at x
                // 0.5, Right at x -0.5, and Down or any other value at y 0.5 with no turn.
                switch (cellView.direction)
                {
                    case Direction.Up:
                        position.y = -0.5f;
                        rotation.z = 180;
                        break;
                    case Direction.Left:
                        position.x = 0.5f;
                        rotation.z = 270;
                        break;
                    case Direction.Right:
                        position.x = -0.5f;
                        rotation.z = 90;
                        break;
                    default:
                        position.y = 0.5f;
                        rotation.z = 0;
                        break;
                }

                transform.localPosition = position;
            }

            transform.localEulerAngles = rotation;

            // The ID flag is drawn 0.3 above the origin, in the grid only; UI views remove it.
            if (!isUI)
            {
                AddIDFlag(_id, transform, new Vector3(0, 0.3f, -0.00001f));
            }
            else
            {
                RemoveIDFlag(transform);
            }

            base.UpdateView();
        }
    }
}
