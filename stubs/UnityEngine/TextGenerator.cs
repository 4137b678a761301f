// Stand-in for Unity's TextGenerator (UnityEngine): measures text simply (half the font size a character, a full
// one for wide characters; one font size a line; rich-text tags take no room).
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class TextGenerator
    {
        private static readonly Regex s_tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float width = 0f;
            foreach (string line in Lines(str, settings))
                width = Math.Max(width, LineWidth(line, settings));
            return width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            if (string.IsNullOrEmpty(str))
                return 0f;
            float wrapWidth = settings.generationExtents.x;
            int lines = 0;
            foreach (string line in Lines(str, settings))
            {
                float width = LineWidth(line, settings);
                // Wrapping is estimated as the line width divided by the extents' width, rounded
                // up, so a 250-wide line in 100 counts as 3 lines; Unity breaks lines between
                // words using the font's real glyph widths.
                lines += wrapWidth > 0f && width > wrapWidth ? (int)Math.Ceiling(width / wrapWidth) : 1;
            }
            return lines * FontSize(settings);
        }

        private static string[] Lines(string str, TextGenerationSettings settings)
        {
            str = str ?? "";
            if (settings.richText)
                str = s_tags.Replace(str, "");
            return str.Split('\n');
        }

        private static float LineWidth(string line, TextGenerationSettings settings)
        {
            float width = 0f;
            foreach (char c in line)
                width += c >= 0x1100 ? 1f : 0.5f;
            return width * FontSize(settings);
        }

        private static float FontSize(TextGenerationSettings settings)
        {
            return settings.fontSize * (settings.scaleFactor > 0f ? settings.scaleFactor : 1f);
        }
    }
}
