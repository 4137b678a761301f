/*
 * Marks a cell with a numeric ID, saved under "cameraMoveToId" in the cell JSON and edited through
 * one number field; equality and copying compare only that ID. The view is a fixed sprite with the
 * ID drawn as a flag in the grid. Unlike LEExit and LEGenerator, it sets no position or rotation
 * and does not react to the cell's direction.
 */
namespace LevelEditor
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    using QuabeRex.Utils;

    public class LEMoveToCamera : LECellProperty
    {
        [SerializeField]
        private int _id;

        public LEMoveToCamera()
        {
        }

        public override string PropertyName()
        {
            return "MoveToCamera";
        }

        public override List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            // includeTitle is ignored, so the title and the ID field are always returned.
            List<RectTransform> viewList = base.GetPropertyInfoView(true);

            {
                PropertyInputView idView = PropertyViewManager.Current.CreateInputView();
                Action<string> idEndEdit = (string str) => { _id = idView.numberValue; };
                idView.SetView("ID", _id.ToString(), true, idEndEdit);
                viewList.Add(idView.transform);
            }

            return viewList;
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LEMoveToCamera)
            {
                LEMoveToCamera moveToCamera = other as LEMoveToCamera;
                return moveToCamera._id == _id;
            }

            return false;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LEMoveToCamera moveToCamera = other as LEMoveToCamera;
            if (moveToCamera == null)
            {
                return false;
            }

            _id = moveToCamera._id;

            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            return cellData["cameraMoveToId"] != null;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            MTJSONObject cameraIdData = cellData["cameraMoveToId"];
            if (cameraIdData != null)
            {
                _id = cameraIdData.i;
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            // Written on every save, 0 included; loading takes whatever number is stored.
            cellData.Set("cameraMoveToId", _id);

            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("cameraMoveToId");
        }

        protected override void UpdateView()
        {
            SetSprite(LEAssets.current.GetSprite("LEMoveToCamera"));

            if (!isUI)
            {
                // The flag sits 0.3 to the left of the origin, in the grid only; UI views remove
                // it.
                AddIDFlag(_id, transform, new Vector3(-0.3f, 0, -0.00001f));
            }
            else
            {
                RemoveIDFlag(transform);
            }

            base.UpdateView();
        }
    }
}
