/*
 * Holds a single facing for a level-editor cell as an index into fourDirections, starting at index
 * 1. SetData and UpdateDirection change it and redraw once the component has started, and
 * UpdateView rotates a shared arrow sprite to match. The facing is stored as a plain integer under
 * the top-level "direction" key of the cell JSON.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using QuabeRex.Utils;

namespace LevelEditor
{
    public class LEDirection : LECellProperty
    {
        [SerializeField]
        int _directionIndex = 1;

        public LEDirection()
        {

        }

        public Direction direction
        {
            get
            {
                return fourDirections[_directionIndex];
            }
            private set
            {
                // The private setter ignores directions not in fourDirections, such as None.
                int index = Array.IndexOf(fourDirections, value);
                if (index != -1)
                {
                    _directionIndex = index;
                }
            }
        }

        public override string PropertyName()
        {
            return "Direction";
        }

        /// <summary>
        /// The parameter defaults to Down, and the view is redrawn only after start.
        /// </summary>
        public void SetData(Direction direction = Direction.Down)
        {
            this.direction = direction;
            if (_isStarted) { UpdateView(); }
        }

        public override bool UpdateDirection(Direction direction, bool isOut, bool reset)
        {
            if (direction == Direction.None) { return false; }

            // The method returns true only if the index actually changed, so repeating the current
            // direction reports no change and skips the redraw.
            int oldDirectionIndex = _directionIndex;
            this.direction = direction;
            bool ret = _directionIndex != oldDirectionIndex;

            if (ret && _isStarted) { UpdateView(); }
            return ret;
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LEDirection)
            {
                LEDirection otherProperty = other as LEDirection;
                return otherProperty._directionIndex == _directionIndex;
            }

            return false;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            var property = other as LEDirection;
            if (property == null) { return false; }

            _directionIndex = property._directionIndex;
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            // A "direction" value of 2 is not claimed by this property; any other value that is
            // present is.
            return cellData["direction"] != null && cellData["direction"].i != 2;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            //direction
            MTJSONObject dJson = cellData["direction"];
            if (dJson != null)
            {
                // The stored Direction is turned into an index through GetFourDirectionIndex, with
                // 1 as the second argument.
                _directionIndex = GetFourDirectionIndex((Direction)dJson.i, 1);
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            // The Direction value is written directly into the cell, not inside a nested
            // dictionary.
            cellData.Set("direction",(int) fourDirections[_directionIndex]);
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("direction");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LEDirection"));
            Vector3 localEulerAngles = new Vector3(0, 0, 0);
            // Down and any unmatched value use 0 degrees; Up uses 180, Left 270 and Right 90.
            switch (fourDirections[_directionIndex])
            {
                case Direction.Up:
                    localEulerAngles.z = 180;
                    break;
                case Direction.Left:
                    localEulerAngles.z = 270;
                    break;
                case Direction.Right:
                    localEulerAngles.z = 90;
                    break;
                default:
                    localEulerAngles.z = 0;
                    break;
            }
            transform.localEulerAngles = localEulerAngles;
            base.UpdateView();
        }
    }
}
