// Stand-in for Unity's GUI (UnityEngine): the immediate-mode GUI draws nothing; a button answers true in the frame
// after the host presses its label (HostInput.PressGui).
namespace UnityEngine
{
    public static class GUI
    {
        private static readonly GUISkin s_skin = new GUISkin();

        public static GUISkin skin
        {
            get { return s_skin; }
        }

        public static bool Button(Rect position, string text)
        {
            return HostInput.GuiButton(text);
        }
    }
}
