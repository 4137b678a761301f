// Stand-in for Unity's GUISkin (UnityEngine): the styles of the immediate-mode GUI.
namespace UnityEngine
{
    public class GUISkin
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }
}
