using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GARVOLIX.Utils.Helpers
{
    /// <summary>
    /// Sizes and free space of folders and drives, in bytes, as the server's folder browser
    /// reports them.
    /// </summary>
    public static class DriveHelper
    {
        /// <summary>
        /// Total size of the files in the folder and all its subfolders; 0 for a missing folder.
        /// </summary>
        public static long FolderSize(string path)
        {
            if (!Directory.Exists(path))
                return 0;

            return new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
        }

        /// <summary>
        /// True when the folder holds no file and no subfolder (a missing folder counts as empty).
        /// </summary>
        public static bool IsFolderEmpty(string path)
        {
            return !Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>
        /// Free space of every ready drive, by drive name (e.g. "C:\").
        /// </summary>
        public static IDictionary<string, long> GetFreeSpaceOnDrives()
        {
            return DriveInfo.GetDrives()
                .Where(drive => drive.IsReady)
                .ToDictionary(drive => drive.Name, drive => drive.AvailableFreeSpace);
        }

        /// <summary>
        /// Free space on the drive the path lies on; 0 when the path or its drive is not there.
        /// </summary>
        public static long GetFreeSpaceOnDrive(string path)
        {
            var drive = GetDrive(path);
            return drive != null ? drive.AvailableFreeSpace : 0;
        }

        /// <summary>
        /// Total size of the drive the path lies on; 0 when the path or its drive is not there.
        /// </summary>
        public static long GetTotalSpaceOnDrive(string path)
        {
            var drive = GetDrive(path);
            return drive != null ? drive.TotalSize : 0;
        }

        /// <summary>
        /// True when this process may create files in the folder: a probe file is created and
        /// deleted again.
        /// </summary>
        public static bool IsDirectoryWritable(string path)
        {
            try
            {
                string filepath = Path.Combine(path, Path.GetRandomFileName());
                using (File.Create(filepath, 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the folder with all it holds.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            Directory.Delete(path, true);
        }

        private static DriveInfo GetDrive(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                return null;

            var fullPath = Path.GetFullPath(path);
            // The drive whose root is the longest start of the path (a mount point inside another
            // drive wins over that drive).
            return DriveInfo.GetDrives()
                .Where(drive => drive.IsReady &&
                                fullPath.StartsWith(drive.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(drive => drive.RootDirectory.FullName.Length)
                .FirstOrDefault();
        }
    }
}
