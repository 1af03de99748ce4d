using System.IO;
using System.Linq;

namespace GARVOLIX.Utils.Helpers
{
    public static class ReplaceInvalidCharacterHelper
    {
        /// <summary>
        /// The file name with every character a file name may not hold replaced by '_'.
        /// </summary>
        public static string ReplaceInvalidsCharacters(string fileName)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string(fileName.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
    }
}
