// Stand-in for Unity's GUIStyleState (UnityEngine): a GUIStyle's look in one state.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }
}
