// Stand-in for Unity's GUILayout (UnityEngine): the immediate-mode GUI draws nothing and gets no input.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return false;
        }

        public static void Label(string text, GUIStyle style)
        {
        }
    }
}
