using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Client.FileSystemBrowser.Local
{
    /// <summary>
    /// A shared folder of a network computer.
    /// </summary>
    public class clNetworkComputerShare : clObject
    {
        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        /// <summary>
        /// The share's UNC path, e.g. \\HOST\share.
        /// </summary>
        public string Path { get; set; }

        public clNetworkComputerShare(string path)
        {
            Path = path;
        }

        public static List<clNetworkComputerShare> GetAll(clNetworkComputer computer)
        {
            return NetworkBrowser.GetChildren(NetworkBrowser.Container(computer.Path), NetworkBrowser.RESOURCEDISPLAYTYPE_SHARE)
                                 .Select(share => new clNetworkComputerShare(share.RemoteName)).ToList();
        }
    }
}
