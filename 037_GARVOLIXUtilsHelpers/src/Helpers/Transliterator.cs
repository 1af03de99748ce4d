using System.Collections.Generic;
using System.Text;

namespace GARVOLIX.Utils.Helpers
{
    /// <summary>
    /// Writes Russian (Cyrillic) text in Latin letters, for devices that accept only Latin names.
    /// </summary>
    public static class Transliterator
    {
        private static readonly Dictionary<char, string> Table = new Dictionary<char, string>
        {
            {'а', "a"}, {'б', "b"}, {'в', "v"}, {'г', "g"}, {'д', "d"}, {'е', "e"}, {'ё', "yo"},
            {'ж', "zh"}, {'з', "z"}, {'и', "i"}, {'й', "y"}, {'к', "k"}, {'л', "l"}, {'м', "m"},
            {'н', "n"}, {'о', "o"}, {'п', "p"}, {'р', "r"}, {'с', "s"}, {'т', "t"}, {'у', "u"},
            {'ф', "f"}, {'х', "kh"}, {'ц', "ts"}, {'ч', "ch"}, {'ш', "sh"}, {'щ', "shch"},
            {'ъ', ""}, {'ы', "y"}, {'ь', ""}, {'э', "e"}, {'ю', "yu"}, {'я', "ya"},
        };

        /// <summary>
        /// Each Cyrillic letter becomes its Latin spelling (an upper-case letter starts with an
        /// upper-case Latin letter, "Щ" gives "Shch"); every other character stays as it is.
        /// </summary>
        public static string Convert(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var result = new StringBuilder(text.Length);
            foreach (var c in text)
            {
                string latin;
                if (Table.TryGetValue(char.ToLowerInvariant(c), out latin))
                {
                    if (char.IsUpper(c) && latin.Length > 0)
                        latin = char.ToUpperInvariant(latin[0]) + latin.Substring(1);
                    result.Append(latin);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
