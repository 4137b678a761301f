// Stand-in for Unity's GUILayout (UnityEngine): the immediate-mode GUI draws nothing; what it would show is kept for the
// host's screen, and a button answers true in the frame after the host presses its label (HostInput.PressGui).
namespace UnityEngine
{
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return HostInput.GuiButton(text);
        }

        public static void Label(string text, GUIStyle style)
        {
            HostInput.GuiLabel(text);
        }
    }
}
