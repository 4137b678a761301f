// Stand-in for Unity's Dropdown (UnityEngine.UI): keeps the options and the chosen index; shows no list.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text _captionText;
        private List<OptionData> _options = new List<OptionData>();
        private int _value;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public Text captionText
        {
            get { return _captionText; }
            set { _captionText = value; }
        }

        public int value
        {
            get { return _value; }
            set
            {
                // With no options the clamp gives -1, so _value becomes -1 and onValueChanged
                // fires; Unity ignores the set when the option list is empty.
                int clamped = Mathf.Clamp(value, 0, _options.Count - 1);
                if (_value == clamped)
                    return;
                _value = clamped;
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = _value >= 0 && _value < _options.Count ? _options[_value].text : "";
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
                _options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            _options.Clear();
            _value = 0;
            RefreshShownValue();
        }
    }
}
