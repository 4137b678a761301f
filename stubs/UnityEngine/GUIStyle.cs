// Stand-in for Unity's GUIStyle (UnityEngine): a style of the immediate-mode GUI.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.textColor = other.normal.textColor;
        }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
}
