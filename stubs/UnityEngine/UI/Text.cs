// Stand-in for Unity's Text (UnityEngine.UI): keeps the string and its settings; measured by TextGenerator, drawn nowhere.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private Font _font;
        private string _text = "";
        private TextGenerator _textCacheForLayout;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font
        {
            get { return _font; }
            set { _font = value; }
        }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public bool supportRichText { get; set; } = true;

        public bool resizeTextForBestFit { get; set; }

        public float pixelsPerUnit
        {
            // Always 1 here; Unity derives it from the canvas scale factor and the font.
            get { return 1f; }
        }

        public TextGenerator cachedTextGeneratorForLayout
        {
            get { return _textCacheForLayout ?? (_textCacheForLayout = new TextGenerator()); }
        }

        public virtual float preferredWidth
        {
            get { return cachedTextGeneratorForLayout.GetPreferredWidth(text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                return cachedTextGeneratorForLayout.GetPreferredHeight(text, GetGenerationSettings(new Vector2(width, 0f))) / pixelsPerUnit;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            TextGenerationSettings settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.font = font;
            settings.fontSize = fontSize;
            settings.color = color;
            settings.textAnchor = alignment;
            settings.richText = supportRichText;
            settings.resizeTextForBestFit = resizeTextForBestFit;
            settings.scaleFactor = pixelsPerUnit;
            // Unity also fills in line spacing, font style, overflow modes, pivot and best-fit
            // sizes; this stub leaves them at their defaults.
            return settings;
        }
    }
}
