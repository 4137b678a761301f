namespace LevelEditor
{
    using System;
    using UnityEngine;

    public class PropertyViewManager : MonoBehaviour
    {
        public static PropertyViewManager Current { get; private set; }

        void Awake()
        {
            Current = this;
        }

        public PropertyDropdownView CreateDropdownView(int siblingIndex = 0)
        {
            throw new NotImplementedException();
        }

        public PropertyInputView CreateInputView(int siblingIndex = 0)
        {
            throw new NotImplementedException();
        }
    }
}
