// Stand-in for Unity's InputField (UnityEngine.UI): keeps the text and focus; a change invokes onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private Graphic _placeholder;
        private string _text = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public Graphic placeholder
        {
            get { return _placeholder; }
            set { _placeholder = value; }
        }

        public bool isFocused { get; private set; }

        public string text
        {
            get { return _text; }
            set
            {
                string newText = value ?? "";
                if (_text == newText)
                    return;
                _text = newText;
                onValueChanged.Invoke(_text);
            }
        }

        public void ActivateInputField()
        {
            // Unity defers focus to the next update and skips inactive or non-interactable fields;
            // this stub focuses at once.
            isFocused = true;
        }
    }
}
