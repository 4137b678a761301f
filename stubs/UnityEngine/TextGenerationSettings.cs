// Stand-in for Unity's TextGenerationSettings (UnityEngine): the settings a text is generated with.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float scaleFactor;
        public TextAnchor textAnchor;
        public bool richText;
        public bool resizeTextForBestFit;
        public Vector2 generationExtents;
    }
}
