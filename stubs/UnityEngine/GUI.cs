// Stand-in for Unity's GUI (UnityEngine): the immediate-mode GUI gets no input here, so no button is pressed.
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
            return false;
        }
    }
}
