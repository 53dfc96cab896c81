// Stand-in for the ArabicSupport shaping library: gives Arabic letters their connected presentation
// forms, in the order they are written.
using System.Linq;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Forms of each letter U+0621-U+064A in Presentation Forms-B: 4 if it joins both sides, 2 if it
        // joins only the letter before, 1 for hamza, 0 for none.
        const string FormCounts = "122224242444442222444444440000004444444224";

        // Rich-text tags are left alone, so a size=125% tag keeps its digits.
        public static string FixShapeOnly(string str, bool showTashkeel, bool useHinduNumbers)
        {
            var result = new StringBuilder(str.Length);
            bool inTag = false;
            int skip = -1;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c == '<') inTag = true;
                if (inTag)
                {
                    inTag = c != '>';
                    result.Append(c);
                }
                else if (i == skip || (IsHaraka(c) && !showTashkeel))
                {
                    // The alef already drawn in a lam-alef ligature, or a haraka that isn't shown.
                }
                else if (useHinduNumbers && c >= '0' && c <= '9')
                {
                    result.Append((char)(c - '0' + 0x0660));
                }
                else if (Forms(c) == 0)
                {
                    result.Append(c);
                }
                else
                {
                    bool joinsBefore = JoinsPrevious(c) && JoinsNext(At(str, Previous(str, i)));
                    int next = Next(str, i);
                    int alef = "\u0622\u0623\u0625\u0627".IndexOf(At(str, next));
                    if (c == '\u0644' && alef >= 0)
                    {
                        result.Append((char)(0xFEF5 + 2 * alef + (joinsBefore ? 1 : 0)));
                        skip = next;
                    }
                    else
                    {
                        bool joinsAfter = JoinsNext(c) && JoinsPrevious(At(str, next));
                        int form = joinsAfter ? (joinsBefore ? 3 : 2) : (joinsBefore ? 1 : 0);
                        int offset = FormCounts.Take(c - 0x0621).Sum(count => count - '0');
                        result.Append((char)(0xFE80 + offset + form));
                    }
                }
            }
            return result.ToString();
        }

        static int Forms(char c) => c >= '\u0621' && c <= '\u064A' ? FormCounts[c - 0x0621] - '0' : 0;

        static bool IsHaraka(char c) => c >= '\u064B' && c <= '\u0652';

        // Tatweel has no forms of its own but joins on both sides.
        static bool JoinsNext(char c) => Forms(c) == 4 || c == '\u0640';

        static bool JoinsPrevious(char c) => Forms(c) >= 2 || c == '\u0640';

        static char At(string str, int i) => i >= 0 && i < str.Length ? str[i] : '\0';

        // Harakat are skipped, so they don't break a join.
        static int Next(string str, int i)
        {
            do i++; while (i < str.Length && IsHaraka(str[i]));
            return i;
        }

        static int Previous(string str, int i)
        {
            do i--; while (i >= 0 && IsHaraka(str[i]));
            return i;
        }
    }
}
