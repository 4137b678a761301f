// Stand-in for Easy Alphabet Arabic's EasyArabicCore (EasyAlphabetArabic): detects right-to-left text; letters are not reshaped.
using UnityEngine.UI;

namespace EasyAlphabetArabic
{
    public static class EasyArabicCore
    {
        public static string CorrectString(string input, int mode, bool ignoreNumbers)
        {
            return input;
        }

        public static string CorrectWithLineWrapping(string input, Text textComponent, int mode)
        {
            if (input == null && textComponent != null)
            {
                return textComponent.text;
            }
            return input;
        }

        public static bool IsRTL(string input)
        {
            if (string.IsNullOrEmpty(input)) return false;
            foreach (char c in input)
            {
                if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF')) return true;
            }
            return false;
        }
    }
}
