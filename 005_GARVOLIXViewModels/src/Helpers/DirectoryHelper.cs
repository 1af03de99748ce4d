/*
 * Works with local files. It maps a server file path to a name in a temp directory, deletes files
 * in the background with retries, empties a directory tree of files, and reports file and
 * directory sizes. Directory operations share a private enumerator that walks all subdirectories
 * and yields nothing for a missing directory, so calls on absent paths return zero or do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.Helpers
{
    public class DirectoryHelper
    {
        public string GetPathToLocalFile(string tempDirectory, string fileOnServer)
        {
            // Only the last path segment is kept, so "x\y\clip.avi" with temp "T" gives
            // "T\clip.avi", and two server files with the same name map to one local path.
            string filePartOfName = Path.GetFileName(fileOnServer);
            return Path.Combine(tempDirectory, filePartOfName);
        }

        /// <summary>
        /// Remove file asynchrony
        /// </summary>
        public void RemoveFile(string path)
        {
            // Returns at once; failures are only logged and never reach the caller.
            System.Threading.Tasks.Task.Factory.StartNew(() => RemoveRealFile(path));
        }

        public void ClearDirectory(string pathToDirectory)
        {
            if (string.IsNullOrWhiteSpace(pathToDirectory) || Directory.Exists(pathToDirectory) == false)
                return;

            var fileInfos = EnumerateFiles(pathToDirectory);

            foreach (FileInfo fileInfo in fileInfos)
            {
                try
                {
                    // Only files are deleted and subdirectories stay; a file that cannot be
                    // deleted is skipped silently.
                    fileInfo.Delete();
                }
                catch
                {

                }
            }
        }

        public ulong GetDirectorySize(string pathToDirectory)
        {
            IEnumerable<FileInfo> fileInfos = EnumerateFiles(pathToDirectory);
            // Counts files in every subdirectory; a missing directory sums to 0.
            return (ulong)fileInfos.Sum(fileInfo => fileInfo.Length);
        }

        public ulong GetFileSize(string pathToFile)
        {
            try
            {
                var fileInfo = new FileInfo(pathToFile);
                if (fileInfo.Exists)
                {
                    return (ulong)fileInfo.Length;
                }
            }
            catch (FileNotFoundException)
            {

            }

            return 0;
        }

        private IEnumerable<FileInfo> EnumerateFiles(string pathToDirectory)
        {
            if (Directory.Exists(pathToDirectory) == false)
            {
                return new List<FileInfo>();
            }

            var directoryInfo = new DirectoryInfo(pathToDirectory);
            return directoryInfo.EnumerateFiles("*.*", SearchOption.AllDirectories);
        }

        private void RemoveRealFile(string path)
        {
            // Up to 50 attempts 500 ms apart, so a locked file is retried for about 25 seconds.
            int retryCount = 50;

            while (retryCount > 0)
            {
                try
                {
                    // A file that is already gone, or a blank path, ends the loop as done.
                    if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                        return;

                    File.Delete(path);
                    break;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error(ex.StackTrace);
                }

                Thread.Sleep(500);
                retryCount--;
            }
        }

    }
}
