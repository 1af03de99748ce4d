/*
 * String extensions for file names. One swaps every character invalid in a file name for a
 * replacement, so "a:b" becomes "a-b". The other rejects blank strings and strings containing any
 * such character.
 */
using System.IO;
using System.Linq;

namespace GARVOLIX.ViewModels.Helpers
{
    public static class FilenameHelper
    {
        private static readonly char[] IllegalFilenameChars = Path.GetInvalidFileNameChars();

        public static string PrepareForFilename(this string source, char replacement = '-')
        {
            var result = IllegalFilenameChars.Aggregate(source,
                            (current, illegalFilenameChar) => current.Replace(illegalFilenameChar, replacement));
            return result;
        }

        public static bool IsValidForFilename(this string source)
        {
            return !string.IsNullOrWhiteSpace(source) && source.IndexOfAny(IllegalFilenameChars) < 0;
        }
    }
}
