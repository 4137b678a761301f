namespace LevelEditor
{
    using System;
    using UnityEngine;

    public class LECellViewManager : MonoBehaviour
    {
        public static LECellViewManager Current { get; private set; }

        void Awake()
        {
            Current = this;
        }

        public Type[] GetAllPropertyTypes()
        {
            throw new NotImplementedException();
        }

        public T CreateCellProperty<T>() where T : LECellProperty
        {
            throw new NotImplementedException();
        }

        public float GetPropertyZOrder<T>() where T : LECellProperty
        {
            throw new NotImplementedException();
        }
    }
}
