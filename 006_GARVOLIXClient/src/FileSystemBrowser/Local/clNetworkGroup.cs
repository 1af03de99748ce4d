using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Client.FileSystemBrowser.Local
{
    /// <summary>
    /// A workgroup or domain of the network this computer sees.
    /// </summary>
    public class clNetworkGroup : clObject
    {
        public string Name { get; set; }

        public clNetworkGroup(string name)
        {
            Name = name;
        }

        public static List<clNetworkGroup> GetAll()
        {
            return NetworkBrowser.GetGroups().Select(group => new clNetworkGroup(group.RemoteName)).ToList();
        }
    }
}
