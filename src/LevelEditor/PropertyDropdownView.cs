namespace LevelEditor
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class PropertyDropdownView : MonoBehaviour
    {
        public new RectTransform transform
        {
            get { return base.transform as RectTransform; }
        }

        public void SetView(string title, string[] options, int value, Dropdown.DropdownEvent onValueChanged)
        {
            throw new NotImplementedException();
        }

        public void SetView(string title, int min, int max, int value, Dropdown.DropdownEvent onValueChanged)
        {
            throw new NotImplementedException();
        }
    }
}
