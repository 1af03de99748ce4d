using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;

namespace GARVOLIX.Client.FileSystemBrowser.Server
{
    /// <summary>
    /// A file in a server's file system, as the server's folder browser lists it.
    /// </summary>
    public class clFile : clConfigServerObject
    {
        public string Path { get; set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public clFile(clConfigServer server, string path)
        {
            Server = server;
            Path = path;
        }

        /// <summary>
        /// Asks the server whether the file exists on it.
        /// </summary>
        public static bool IsExist(clConfigServer server, string path)
        {
            return ProcessManager.GetFolderBrowserFacade(server).IsExistFile(path);
        }
    }
}
