using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Client.FileSystemBrowser.Local
{
    /// <summary>
    /// A computer of a network group this computer sees.
    /// </summary>
    public class clNetworkComputer : clObject
    {
        /// <summary>
        /// The computer's name without the leading backslashes.
        /// </summary>
        public string Name
        {
            get { return Path.TrimStart('\\'); }
        }

        /// <summary>
        /// The computer's UNC path, e.g. \\HOST.
        /// </summary>
        public string Path { get; set; }

        public string GroupName { get; set; }

        public clNetworkComputer(string path, string groupName)
        {
            Path = path;
            GroupName = groupName;
        }

        public static List<clNetworkComputer> GetAll(clNetworkGroup group)
        {
            return NetworkBrowser.GetChildren(NetworkBrowser.Container(group.Name), NetworkBrowser.RESOURCEDISPLAYTYPE_SERVER)
                                 .Select(computer => new clNetworkComputer(computer.RemoteName, group.Name)).ToList();
        }
    }
}
