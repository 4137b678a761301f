namespace LevelEditor
{
    using UnityEngine;

    // Makes the rows of the property panel; they are created under this object and the panel takes them from there.
    public class PropertyViewManager : MonoBehaviour
    {
        public static PropertyViewManager Current { get; private set; }

        void Awake()
        {
            Current = this;
        }

        void OnDestroy()
        {
            if (Current == this)
            {
                Current = null;
            }
        }

        public PropertyDropdownView CreateDropdownView(int siblingIndex = 0)
        {
            return CreateView<PropertyDropdownView>(siblingIndex);
        }

        public PropertyInputView CreateInputView(int siblingIndex = 0)
        {
            return CreateView<PropertyInputView>(siblingIndex);
        }

        // A negative index leaves the view last.
        private T CreateView<T>(int siblingIndex) where T : MonoBehaviour
        {
            GameObject viewObj = CreateChild(transform, typeof(T).Name);
            if (siblingIndex >= 0)
            {
                viewObj.transform.SetSiblingIndex(siblingIndex);
            }
            return viewObj.AddComponent<T>();
        }

        public static GameObject CreateChild(Transform parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child;
        }
    }
}
