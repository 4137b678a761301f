namespace LevelEditor
{
    using System;
    using UnityEngine;

    using QuabeRex.Utils;

    public class LECellView : MonoBehaviour
    {
        public LECellModel model { get; set; }
        public Direction direction { get; set; }

        public Direction assignedDirection
        {
            get { throw new NotImplementedException(); }
        }

        public bool isDisable
        {
            get { throw new NotImplementedException(); }
        }

        public bool isVisible
        {
            get { throw new NotImplementedException(); }
        }

        public void AddProperty(LECellProperty property)
        {
            throw new NotImplementedException();
        }

        public T GetProperty<T>() where T : LECellProperty
        {
            throw new NotImplementedException();
        }

        public bool HasProperty<T>() where T : LECellProperty
        {
            throw new NotImplementedException();
        }

        public bool HasProperty(Type propertyType)
        {
            throw new NotImplementedException();
        }

        public void RemoveProperty(Type propertyType)
        {
            throw new NotImplementedException();
        }

        public void RemoveAllProperties(bool notifyGrid, bool destroy, bool updateModel)
        {
            throw new NotImplementedException();
        }

        public void SetPropertyVisible(Type propertyType, bool visible)
        {
            throw new NotImplementedException();
        }

        public void SetTileVisible(bool visible)
        {
            throw new NotImplementedException();
        }

        public MTJSONObject Serialize(MTJSONObject cellData, bool clone = false)
        {
            throw new NotImplementedException();
        }
    }
}
