using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Client.FileSystemBrowser.Local
{
    /// <summary>
    /// A folder of this computer's file system with its subfolders and files, and the space
    /// questions about a local path.
    /// </summary>
    public class clFolder : clObject
    {
        private List<clFolder> _folders = new List<clFolder>();
        private List<clFile> _files = new List<clFile>();

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// The path before a rename.
        /// </summary>
        public string OldPath { get; set; }

        public List<clFolder> Folders
        {
            get { return _folders; }
            set { _folders = value; }
        }

        public List<clFile> Files
        {
            get { return _files; }
            set { _files = value; }
        }

        public clFolder(string name, string path)
        {
            Name = name;
            Path = path;
        }

        /// <summary>
        /// Lists the folder's subfolders and files.
        /// </summary>
        public override void LoadProperties()
        {
            Folders = Directory.GetDirectories(Path).Select(path => new clFolder(System.IO.Path.GetFileName(path), path)).ToList();
            Files = Directory.GetFiles(Path).Select(path => new clFile(path)).ToList();
        }

        /// <summary>
        /// A created folder is made as a new subfolder of Path, named "New folder" or, when that
        /// name is taken, "New folder (1)", "New folder (2)"...; the made folder is returned.
        /// </summary>
        public clFolder Save()
        {
            if (!IsCreated)
            {
                SetSavedOK();
                return this;
            }

            var baseName = Resource.clFolder_NewFolderName;
            var newPath = System.IO.Path.Combine(Path, baseName);
            for (var number = 1; Directory.Exists(newPath) || File.Exists(newPath); number++)
            {
                newPath = System.IO.Path.Combine(Path, string.Format("{0} ({1})", baseName, number));
            }
            Directory.CreateDirectory(newPath);
            SetSavedOK();
            return new clFolder(System.IO.Path.GetFileName(newPath), newPath);
        }

        /// <summary>
        /// The folder with its subfolders and files; recursively, each subfolder with its own too.
        /// </summary>
        public static clFolder GetFolderInfo(string path, bool isRecursive)
        {
            var folder = new clFolder(System.IO.Path.GetFileName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar)), path);
            folder.LoadProperties();
            if (isRecursive)
            {
                folder.Folders = folder.Folders.Select(subFolder => GetFolderInfo(subFolder.Path, true)).ToList();
            }
            return folder;
        }

        public static string GetDesktopPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        public static clFolder GetDesktopInfo()
        {
            return GetFolderInfo(GetDesktopPath(), false);
        }

        public static clFolder GetMyDocumentInfo()
        {
            return GetFolderInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), false);
        }

        public static long GetFreeSpaceOnDrive(string path)
        {
            return DriveHelper.GetFreeSpaceOnDrive(path);
        }

        public static long GetTotalSpaceOnDrive(string path)
        {
            return DriveHelper.GetTotalSpaceOnDrive(path);
        }

        public static bool IsDirectoryWritable(string path)
        {
            return DriveHelper.IsDirectoryWritable(path);
        }
    }
}
