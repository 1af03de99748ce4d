using System;
using System.IO;
using System.Threading;

namespace GARVOLIX.Utils.Helpers
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// Pause between two attempts to delete something that is still held open.
        /// </summary>
        private const int AttemptDelayMilliseconds = 100;

        /// <summary>
        /// Deletes the file, or the folder with all it holds. A file or folder still in use is
        /// tried again, up to attemptNumber attempts in all; when the last attempt fails too, the
        /// error goes to errorCallback (when given) instead of being thrown. A path that does not
        /// exist is nothing to do.
        /// </summary>
        public static void DeleteFileOrDirectory(string path, int attemptNumber = 1, Action<string> errorCallback = null)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);
                    else if (File.Exists(path))
                        File.Delete(path);
                    return;
                }
                catch (Exception ex)
                {
                    if (attempt >= attemptNumber)
                    {
                        if (errorCallback != null)
                            errorCallback(string.Format("Cannot delete {0}: {1}", path, ex.Message));
                        return;
                    }
                }

                Thread.Sleep(AttemptDelayMilliseconds);
            }
        }

        /// <summary>
        /// Deletes every file and folder inside the folder and keeps the folder itself; each entry
        /// gets the attempts and the error callback of DeleteFileOrDirectory. A missing folder is
        /// nothing to do.
        /// </summary>
        public static void DeleteDirectoryContent(string path, int attemptNumber = 1, Action<string> errorCallback = null)
        {
            if (!Directory.Exists(path))
                return;

            foreach (var entry in Directory.GetFileSystemEntries(path))
            {
                DeleteFileOrDirectory(entry, attemptNumber, errorCallback);
            }
        }

        /// <summary>
        /// The path itself when no file stands there yet; otherwise the first free name made by
        /// adding a number, e.g. "clip (1).avi", "clip (2).avi". No file is created.
        /// </summary>
        public static string CreateNewFileIfExist(string path)
        {
            if (!File.Exists(path))
                return path;

            var directory = Path.GetDirectoryName(path) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);

            for (int number = 1; ; number++)
            {
                var candidate = Path.Combine(directory, string.Format("{0} ({1}){2}", name, number, extension));
                if (!File.Exists(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// Moves (renames) the folder from oldPath to newPath.
        /// </summary>
        public static void RenameFolder(string oldPath, string newPath)
        {
            Directory.Move(oldPath, newPath);
        }
    }
}
