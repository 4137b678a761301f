/*
 * Panel row pairing a title Text with an InputField, building either child when none was assigned.
 * SetView shows a value and reports the edited text through onEndEdit when editing ends,
 * normalising number fields first.
 */
namespace LevelEditor
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class PropertyInputView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private InputField _input;

        public new RectTransform transform
        {
            get { return base.transform as RectTransform; }
        }

        // The typed text as a number; 0 when it is not one.
        public int numberValue
        {
            get
            {
                int value;
                // TryParse leaves 0 in value when parsing fails, so "12a" gives 0.
                int.TryParse(_input.text, out value);
                return value;
            }
        }

        void Awake()
        {
            if (_title == null)
            {
                _title = PropertyViewManager.CreateChild(base.transform, "Title").AddComponent<Text>();
            }
            if (_input == null)
            {
                _input = PropertyViewManager.CreateChild(base.transform, "Input").AddComponent<InputField>();
            }
        }

        public void SetView(string title, string value, bool isNumber, Action<string> onEndEdit)
        {
            _title.text = title;
            // Clearing first stops listeners from earlier SetView calls from piling up.
            _input.onEndEdit.RemoveAllListeners();
            _input.text = value;
            _input.onEndEdit.AddListener((string str) =>
            {
                // A number field keeps only the number it holds.
                if (isNumber)
                {
                    // For example, "abc" becomes "0" before the callback sees it.
                    _input.text = numberValue.ToString();
                }
                if (onEndEdit != null)
                {
                    onEndEdit(_input.text);
                }
            });
        }

        public void SetInputValue(string value)
        {
            // Sets the text only; numbers are not normalised here.
            _input.text = value;
        }
    }
}
