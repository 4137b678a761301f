/*
 * Panel row pairing a title Text with a Dropdown. Awake builds either child when none was assigned
 * in the Inspector, and SetView refills both for a property; a numeric-range overload turns min to
 * max into text options.
 */
namespace LevelEditor
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class PropertyDropdownView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Dropdown _dropdown;

        /// <summary>
        /// Hides Component.transform with a RectTransform cast, which is null if the object has a
        /// plain Transform.
        /// </summary>
        public new RectTransform transform
        {
            get { return base.transform as RectTransform; }
        }

        void Awake()
        {
            if (_title == null)
            {
                _title = PropertyViewManager.CreateChild(base.transform, "Title").AddComponent<Text>();
            }
            if (_dropdown == null)
            {
                _dropdown = PropertyViewManager.CreateChild(base.transform, "Dropdown").AddComponent<Dropdown>();
            }
        }

        // The listener is set after the value, so showing the current value does not report a change.
        public void SetView(string title, string[] options, int value, Dropdown.DropdownEvent onValueChanged)
        {
            _title.text = title;
            // Swapping in an empty event detaches the old listener before the options and value
            // change.
            _dropdown.onValueChanged = new Dropdown.DropdownEvent();
            _dropdown.ClearOptions();
            _dropdown.AddOptions(new List<string>(options));
            _dropdown.value = value;
            _dropdown.onValueChanged = onValueChanged;
        }

        // Options are the numbers min to max; value is an index into them.
        public void SetView(string title, int min, int max, int value, Dropdown.DropdownEvent onValueChanged)
        {
            // Max with 0 gives no options when max is below min. For example, min 2 and max 4 give
            // 2, 3 and 4, and value 1 selects 3.
            string[] options = new string[Mathf.Max(0, max - min + 1)];
            for (int i = 0; i < options.Length; i++)
            {
                options[i] = (min + i).ToString();
            }
            SetView(title, options, value, onValueChanged);
        }
    }
}
