// Stand-in for Unity's TextMesh (UnityEngine): keeps the text; draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }
}
