/*
 * Lists update scripts from the Firebird folder under the application base directory. Each
 * subfolder name becomes a version key that maps to the full paths of its files. Both levels are
 * sorted by the default string comparer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GARVOLIX.InstallScripts.Utils
{
    class ScriptFilesManager
    {
        public static SortedList<string, IList<string>> GetFirebirdScripts(string version)
        {
            return GetFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Firebird"), version);
        }

        private static SortedList<string, IList<string>> GetFiles(string path, string version)
        {
            var result = new SortedList<string, IList<string>>();
            var dir = new DirectoryInfo(path);
            var dirs = dir.GetDirectories();
            var sortedDir = new SortedList<string, string>();

            foreach (var directoryInfo in dirs)
                sortedDir.Add(directoryInfo.Name, directoryInfo.FullName);

            int startIndex = 0;
            // A known version starts the list at that folder and keeps it. For example, with
            // folders 1.0.0, 1.1.0 and 2.0.0 and version "1.1.0", the index is 1, giving 1.1.0 and
            // 2.0.0. A blank or unknown version returns every folder.
            if (!string.IsNullOrWhiteSpace(version) && sortedDir.ContainsKey(version))
            {
                startIndex = sortedDir.IndexOfKey(version);
            }

            foreach (var sdir in sortedDir.Skip(startIndex))
            {
                result.Add(sdir.Key, GetFiles(sdir.Value));
            }
            return result;
        }

        private static IList<string> GetFiles(string path)
        {
            var dir = new DirectoryInfo(path);
            var sorted = new SortedList<string, string>();

            foreach (var info in dir.GetFiles())
            {
                // The full path serves as the sort key and the value goes unused. Keys is returned
                // in ascending path order.
                sorted.Add(info.FullName, null);
            }
            return sorted.Keys;
        }

        public static string GetFileText(string filePath)
        {
            // StreamReader still detects a byte order mark if the file has one. Otherwise it
            // decodes with Encoding.Default.
            using (var streamReader = new StreamReader(filePath, Encoding.Default))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
