using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;

namespace GARVOLIX.Client.FileSystemBrowser.Server
{
    /// <summary>
    /// A folder in a server's file system (MarshalFolder) with its subfolders and files, as the
    /// server's folder browser lists it, and the space questions asked of the server about a path.
    /// </summary>
    public class clFolder : clConfigServerObject
    {
        private List<clFolder> _folders = new List<clFolder>();
        private List<clFile> _files = new List<clFile>();

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// The path before a rename; the server finds the folder to rename under it.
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

        public clFolder(clConfigServer server)
        {
            Server = server;
        }

        public clFolder(clConfigServer server, MarshalFolder mFolder)
            : this(server)
        {
            Update(mFolder);
        }

        private void Update(MarshalFolder mFolder)
        {
            Name = mFolder.Name;
            Path = mFolder.Path;
            Folders = mFolder.Folders != null
                          ? mFolder.Folders.Select(mSubFolder => new clFolder(Server, mSubFolder)).ToList()
                          : new List<clFolder>();
            Files = mFolder.Files != null
                        ? mFolder.Files.Select(file => new clFile(Server, file)).ToList()
                        : new List<clFile>();
        }

        /// <summary>
        /// A renamed folder goes with its old path and new name, any other with its path and name.
        /// </summary>
        public MarshalFolder CreateMarshal()
        {
            return new MarshalFolder
                       {
                           Name = Name,
                           Path = IsEdited && !string.IsNullOrEmpty(OldPath) ? OldPath : Path
                       };
        }

        /// <summary>
        /// Lists the folder's subfolders and files on the server.
        /// </summary>
        public override void LoadProperties()
        {
            var mFolder = ProcessManager.GetFolderBrowserFacade(Server).GetFolderInfo(Path);
            if (mFolder != null)
            {
                Update(mFolder);
            }
        }

        /// <summary>
        /// Creates or renames the folder on the server; the folder the server returns replaces this one.
        /// </summary>
        public clFolder Save()
        {
            var mFolder = ProcessManager.GetFolderBrowserFacade(Server).Save(CreateMarshal());
            SetSavedOK();
            return new clFolder(Server, mFolder);
        }

        public static string GetDesktopPath(clConfigServer server)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetDesktopPath();
        }

        public static clFolder GetDesktopInfo(clConfigServer server)
        {
            return new clFolder(server, ProcessManager.GetFolderBrowserFacade(server).GetDesktopInfo());
        }

        public static clFolder GetMyDocumentInfo(clConfigServer server)
        {
            return new clFolder(server, ProcessManager.GetFolderBrowserFacade(server).GetMyDocumentInfo());
        }

        public static clFolder GetFolderInfo(clConfigServer server, string path)
        {
            return new clFolder(server, ProcessManager.GetFolderBrowserFacade(server).GetFolderInfo(path));
        }

        public static long FolderSize(clConfigServer server, string path)
        {
            return ProcessManager.GetFolderBrowserFacade(server).FolderSize(path);
        }

        public static bool IsFolderEmpty(clConfigServer server, string path)
        {
            return ProcessManager.GetFolderBrowserFacade(server).IsFolderEmpty(path);
        }

        public static bool IsDirectoryWritable(clConfigServer server, string path)
        {
            return ProcessManager.GetFolderBrowserFacade(server).IsDirectoryWritable(path);
        }

        public static IDictionary<string, long> GetFreeSpaceOnDrives(clConfigServer server)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetFreeSpaceOnDrives();
        }

        public static long GetFreeSpaceOnDrive(clConfigServer server, string path)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetFreeSpaceOnDrive(path);
        }

        public static long GetTotalSpaceOnDrive(clConfigServer server, string path)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetTotalSpaceOnDrive(path);
        }

        /// <summary>
        /// The space the archive may still use in the folder, within its maximum size.
        /// </summary>
        public static long GetFreeSpace(clConfigServer server, string path, long recordFolderMaxSize)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetFreeSpace(path, recordFolderMaxSize);
        }
    }
}
