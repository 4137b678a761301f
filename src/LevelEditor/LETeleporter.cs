/*
 * A teleporter end identified by an integer id, where odd ids are entrances and even ids are
 * exits. The id is edited through an inspector text field, saved as "teleId" and read back
 * unchanged. UpdateView picks an In or Out sprite and offsets and rotates it from the owning
 * cell's direction. The id is shown with a flag in the cell view but not in UI previews.
 */
using UnityEngine;

namespace LevelEditor
{
    public class LETeleporter : LECellProperty
    {
        [SerializeField]
        private int _id = 1;

        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// C# remainder keeps the sign, so a negative odd id gives -1 and counts as an exit. For
        /// example, 3 is an entrance, while 4 and -1 are exits.
        /// </summary>
        public bool isIn
        {
            get
            {
                return _id % 2 == 1;
            }
        }

        public override string PropertyName()
        {
            return "Teleporter";
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LETeleporter)
            {
                LETeleporter otherTeleporter = other as LETeleporter;
                return otherTeleporter._id == _id;
            }
            return false;
        }

        /// <summary>
        /// Position and rotation come from the cell's direction, so a direction change needs a
        /// redraw.
        /// </summary>
        public override void OnCellDirectionChanged(QuabeRex.Utils.Direction direction)
        {
            UpdateView();
        }

        public override System.Collections.Generic.List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            var views = base.GetPropertyInfoView(true);
            {
                PropertyInputView idView = PropertyViewManager.Current.CreateInputView(-1);
                // The typed string is ignored: the value comes from idView.numberValue and is
                // clamped to at least 1, so 0 or negative input stores 1.
                System.Action<string> action = (value) =>
                {
                    _id = Mathf.Max(1, idView.numberValue);
                };
                idView.SetView("ID", _id.ToString(), true, action);
                views.Add(idView.transform as RectTransform);
            }
            return views;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LETeleporter otherTeleporter = other as LETeleporter;
            if (otherTeleporter == null)
            {
                return false;
            }
            _id = otherTeleporter._id;
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            return cellData["teleId"] != null;
        }

        public override bool Deserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject teleData = cellData["teleId"];
            if (teleData != null)
            {
                // Loading applies no clamp, so a saved 0 or negative id is kept as is.
                _id = teleData.i;
                return base.Deserialize(cellData);
            }
            return false;
        }

        public override bool Serialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            cellData.Set("teleId", _id);
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(QuabeRex.Utils.MTJSONObject cellData)
        {
            cellData.Remove("teleId");
        }

        protected override void UpdateView()
        {
            string spriteName = "LETeleporter";
            if (isIn)
            {
                spriteName += "_In";
            }
            else
            {
                spriteName += "_Out";
            }

            SetSprite(LEAssets.current.GetSprite(spriteName, false));

            Vector3 localEulerAngles = new Vector3(0, 0, 0);
            if (!isUI)
            {
                // The sprite sits 0.3 units off centre, toward the facing side for an entrance and
                // away from it for an exit. For example, direction Up gives y 0.3 for id 3 and y
                // -0.3 for id 2, with rotation 180 either way.
                Vector3 localPosition = new Vector3(0, 0, transform.localPosition.z);
                switch (cellView.direction)
                {
                    case QuabeRex.Utils.Direction.Up:
                        localPosition.y = isIn ? 0.3f : -0.3f;
                        localEulerAngles.z = 180;
                        break;
                    case QuabeRex.Utils.Direction.Left:
                        localPosition.x = isIn ? -0.3f : 0.3f;
                        localEulerAngles.z = 270;
                        break;
                    case QuabeRex.Utils.Direction.Right:
                        localPosition.x = isIn ? 0.3f : -0.3f;
                        localEulerAngles.z = 90;
                        break;
                    default:
                        localPosition.y = isIn ? -0.3f : 0.3f;
                        localEulerAngles.z = 0;
                        break;
                }
                transform.localPosition = localPosition;
            }
            transform.localEulerAngles = localEulerAngles;

            // The flag is offset on local y by +0.3 for an entrance and -0.3 for an exit, whatever
            // the direction. UI previews remove any flag instead.
            if (!isUI)
            {
                AddIDFlag(_id, transform, new Vector3(0, isIn ? 0.3f : -0.3f, -0.00001f), "IDFlag");
            }
            else
            {
                RemoveIDFlag(transform, "IDFlag");
            }
            base.UpdateView();
        }
    }
}
