/*
 * Places a nozzle on one of four sides of a level-editor cell. The chosen side is kept as an index
 * into the base class's fourDirections array. The inspector dropdown writes that index, and
 * Serialize stores the matching Direction value under "nozzle"/"position". Deserialize maps that
 * value back to an index. UpdateView turns the index into a sprite rotation and, outside UI
 * previews, an offset from the cell centre.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
    public class LENozzle : LECellProperty
    {
        /// <summary>
        /// This is an index into fourDirections, not a Direction value; the initial 1 matches the
        /// second argument passed to GetFourDirectionIndex when loading.
        /// </summary>
        [SerializeField]
        private int _positionIndex = 1;

        public override string PropertyName()
        {
            return "Nozzle";
        }

        /// <summary>
        /// Two nozzles are equal only when they sit on the same side; any other property type is
        /// unequal.
        /// </summary>
        public override bool Equals(LECellProperty other)
        {
            if (other is LENozzle)
            {
                LENozzle otherNozzle = other as LENozzle;
                return otherNozzle._positionIndex == _positionIndex;
            }
            return false;
        }

        public override System.Collections.Generic.List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            // The caller's includeTitle is ignored, so the title row is always requested.
            var views = base.GetPropertyInfoView(true);
            PropertyDropdownView dropdownView = PropertyViewManager.Current.CreateDropdownView(-1);
            Dropdown.DropdownEvent dropdownEvent = new Dropdown.DropdownEvent();
            // The listener stores the dropdown's option index as is, so the option order from
            // GetFourDirectionNames must match fourDirections. This listener does not call
            // UpdateView.
            dropdownEvent.AddListener((value) =>
            {
                _positionIndex = value;
            });
            dropdownView.SetView("Position", GetFourDirectionNames(), _positionIndex, dropdownEvent);
            views.Add(dropdownView.transform as RectTransform);
            return views;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LENozzle otherNozzle = other as LENozzle;
            if (otherNozzle == null)
            {
                return false;
            }
            // Own state is copied before the base call, so the position is overwritten even when
            // the base returns false.
            _positionIndex = otherNozzle._positionIndex;
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            return cellData["nozzle"] != null;
        }

        public override bool Deserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject nozzleData = cellData["nozzle"];
            if (nozzleData != null)
            {
                // The file holds a Direction value, not an index. A missing "position" is read as
                // 0 and then converted.
                _positionIndex = GetFourDirectionIndex((QuabeRex.Utils.Direction)nozzleData.GetInt("position", 0), 1);
                return base.Deserialize(cellData);
            }
            return false;
        }

        public override bool Serialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject nozzleData = cellData["nozzle"];
            if (nozzleData == null || !nozzleData.isDict)
            {
                nozzleData = QuabeRex.Utils.MTJSONObject.CreateDict();
                cellData.Add("nozzle", nozzleData);
            }
            // Going back through fourDirections saves the Direction form that Deserialize expects.
            nozzleData.Set("position", (int)fourDirections[_positionIndex]);
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(QuabeRex.Utils.MTJSONObject cellData)
        {
            cellData.Remove("nozzle");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LENozzle", false));

            Vector3 localEulerAngles = new Vector3(0, 0, 0);
            QuabeRex.Utils.Direction direction = fourDirections[_positionIndex];

            // UI previews keep their layout position; only the in-cell sprite moves 0.7 units
            // toward its side, keeping its z.
            if (!isUI)
            {
                Vector3 localPosition = new Vector3(0, 0, transform.localPosition.z);
                switch (direction)
                {
                    case QuabeRex.Utils.Direction.Down:
                        localPosition.y = -0.7f;
                        break;
                    case QuabeRex.Utils.Direction.Left:
                        localPosition.x = -0.7f;
                        break;
                    case QuabeRex.Utils.Direction.Right:
                        localPosition.x = 0.7f;
                        break;
                    // Up and any other direction share this branch: they are shifted up by 0.7
                    // and, below, rotated 180 degrees.
                    default:
                        localPosition.y = 0.7f;
                        break;
                }
                transform.localPosition = localPosition;
            }

            switch (direction)
            {
                case QuabeRex.Utils.Direction.Down:
                    localEulerAngles.z = 0;
                    break;
                case QuabeRex.Utils.Direction.Left:
                    localEulerAngles.z = 270;
                    break;
                case QuabeRex.Utils.Direction.Right:
                    localEulerAngles.z = 90;
                    break;
                default:
                    localEulerAngles.z = 180;
                    break;
            }
            transform.localEulerAngles = localEulerAngles;
            base.UpdateView();
        }
    }
}
