using System.Text;
using System.Text.RegularExpressions;

namespace GARVOLIX.MarshalObjects.Utils.Extensions
{
    public static class RegexExtensions
    {
        /// <summary>
        /// In every match, the text of capture group 1, 2... is replaced by the first, second...
        /// value; the rest of the match and of the input stays as it is. Groups beyond the values,
        /// and groups that took no part in the match, are left alone.
        /// </summary>
        public static string ReplaceGroups(this Regex regex, string input, string[] replacements)
        {
            return regex.Replace(input, match =>
                {
                    var result = new StringBuilder();
                    var position = match.Index;

                    for (int i = 1; i < match.Groups.Count && i <= replacements.Length; i++)
                    {
                        var group = match.Groups[i];
                        if (!group.Success)
                        {
                            continue;
                        }

                        result.Append(input, position, group.Index - position);
                        result.Append(replacements[i - 1]);
                        position = group.Index + group.Length;
                    }

                    result.Append(input, position, match.Index + match.Length - position);
                    return result.ToString();
                });
        }
    }
}
