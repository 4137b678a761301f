// Stand-in for Easy Alphabet Arabic's EasyArabicCore (EasyAlphabetArabic): prepares right-to-left text for a renderer
// that draws left to right. Arabic letters take their contextual forms (Arabic Presentation Forms-B, U+FE70..U+FEFF,
// lam-alef as one ligature) by the Unicode joining rules, then each line is put in visual order: right-to-left runs
// reversed, runs of Latin letters and of numbers kept in reading order, brackets mirrored (the Unicode bidirectional
// rules for a right-to-left paragraph, without embeddings). Lines are the text's own (no font to wrap by).
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

namespace EasyAlphabetArabic
{
    public static class EasyArabicCore
    {
        // The number of presentation forms of each letter U+0621..U+064A (U+063B..U+0640 have none), in Forms-B order
        // from U+FE80: 1 = hamza (joins neither side), 2 = isolated, final (joins the letter before it only),
        // 4 = isolated, final, initial, medial (joins both sides).
        private const string FormCounts = "122224242444442222444444440000004444444224";
        private static readonly Dictionary<char, int> s_firstForm = new Dictionary<char, int>();

        private enum Dir { R, L, Number, Neutral }

        static EasyArabicCore()
        {
            int form = 0xFE80;
            for (int i = 0; i < FormCounts.Length; i++)
            {
                int count = FormCounts[i] - '0';
                if (count == 0)
                    continue;
                s_firstForm[(char)(0x0621 + i)] = form;
                form += count;
            }
        }

        public static string CorrectString(string input, int mode, bool ignoreNumbers)
        {
            if (string.IsNullOrEmpty(input))
                return input;
            string[] lines = input.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = VisualOrder(Shape(lines[i]));
            return string.Join("\n", lines);
        }

        public static string CorrectWithLineWrapping(string input, Text textComponent, int mode)
        {
            if (input == null && textComponent != null)
                input = textComponent.text;
            return CorrectString(input, mode, false);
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

        private static bool IsMark(char c)
        {
            return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
        }

        private static int Forms(char c)
        {
            return c == '\u0640' ? 4 : s_firstForm.ContainsKey(c) ? FormCounts[c - 0x0621] - '0' : 0;
        }

        // The letter, its nearest neighbour that is no mark, in the given direction; '\0' at the line's end.
        private static char Neighbour(string s, int i, int step)
        {
            for (i += step; i >= 0 && i < s.Length; i += step)
                if (!IsMark(s[i]))
                    return s[i];
            return '\0';
        }

        // Letters in logical order, each in its contextual form; lam followed by alef becomes their ligature.
        private static string Shape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int forms = Forms(c);
                if (forms == 0 || c == '\u0640')
                {
                    sb.Append(c);
                    continue;
                }
                bool joinsBefore = forms > 1 && Forms(Neighbour(s, i, -1)) == 4;
                int ligature = c == '\u0644' && i + 1 < s.Length ? "\u0622\u0623\u0625\u0627".IndexOf(s[i + 1]) : -1;
                if (ligature >= 0)
                {
                    sb.Append((char)(0xFEF5 + 2 * ligature + (joinsBefore ? 1 : 0)));
                    i++;
                    continue;
                }
                bool joinsAfter = forms == 4 && Forms(Neighbour(s, i, 1)) > 1;
                int offset = joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
                sb.Append((char)(s_firstForm[c] + offset));
            }
            return sb.ToString();
        }

        private static Dir Direction(char c)
        {
            if ((c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9'))
                return Dir.Number;
            if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
                return Dir.R;
            return char.IsLetter(c) ? Dir.L : Dir.Neutral;
        }

        // A shaped line of a right-to-left paragraph in the order a left-to-right renderer draws it.
        private static string VisualOrder(string s)
        {
            int n = s.Length;
            Dir[] dirs = new Dir[n];
            for (int i = 0; i < n; i++)
                dirs[i] = IsMark(s[i]) && i > 0 ? dirs[i - 1] : Direction(s[i]);
            // A single separator between two digits is part of the number (3.5, 1,000, 10:30).
            for (int i = 1; i + 1 < n; i++)
                if (dirs[i] == Dir.Neutral && ".,:/".IndexOf(s[i]) >= 0 && dirs[i - 1] == Dir.Number && dirs[i + 1] == Dir.Number)
                    dirs[i] = Dir.Number;
            // A number after Latin text reads left to right with it.
            Dir strong = Dir.R;
            for (int i = 0; i < n; i++)
            {
                if (dirs[i] == Dir.R || dirs[i] == Dir.L)
                    strong = dirs[i];
                else if (dirs[i] == Dir.Number && strong == Dir.L)
                    dirs[i] = Dir.L;
            }
            // Neutrals between two left-to-right neighbours go with them; any others are right to left.
            for (int i = 0; i < n; )
            {
                if (dirs[i] != Dir.Neutral)
                {
                    i++;
                    continue;
                }
                int end = i;
                while (end < n && dirs[end] == Dir.Neutral)
                    end++;
                Dir resolved = i > 0 && end < n && dirs[i - 1] == Dir.L && dirs[end] == Dir.L ? Dir.L : Dir.R;
                for (int j = i; j < end; j++)
                    dirs[j] = resolved;
                i = end;
            }
            // Runs of left-to-right text and numbers keep their order; the whole line reverses; mirrored brackets.
            StringBuilder sb = new StringBuilder(n);
            for (int i = n - 1; i >= 0; )
            {
                if (dirs[i] == Dir.R)
                {
                    int start = i;
                    while (start > 0 && IsMark(s[start]))
                        start--;
                    sb.Append(Mirror(s[start])).Append(s, start + 1, i - start);
                    i = start - 1;
                    continue;
                }
                int first = i;
                while (first > 0 && dirs[first - 1] != Dir.R)
                    first--;
                sb.Append(s, first, i - first + 1);
                i = first - 1;
            }
            return sb.ToString();
        }

        private static char Mirror(char c)
        {
            const string pairs = "()[]{}<>\u00AB\u00BB";
            int k = pairs.IndexOf(c);
            return k < 0 ? c : pairs[k ^ 1];
        }
    }
}
