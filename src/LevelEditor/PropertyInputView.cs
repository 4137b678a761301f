namespace LevelEditor
{
    using System;
    using UnityEngine;

    public class PropertyInputView : MonoBehaviour
    {
        public new RectTransform transform
        {
            get { return base.transform as RectTransform; }
        }

        public int numberValue
        {
            get { throw new NotImplementedException(); }
        }

        public void SetView(string title, string value, bool isNumber, Action<string> onEndEdit)
        {
            throw new NotImplementedException();
        }

        public void SetInputValue(string value)
        {
            throw new NotImplementedException();
        }
    }
}
