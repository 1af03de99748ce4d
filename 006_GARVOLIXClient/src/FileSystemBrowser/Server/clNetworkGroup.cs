/*
 * Wraps a network group that the configuration server sees, together with that server. GetAll
 * lists the groups through the server's folder browser facade. CreateMarshal carries only the
 * name, and it is what clNetworkComputer.GetAll sends to list the group's computers.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;

namespace GARVOLIX.Client.FileSystemBrowser.Server
{
    /// <summary>
    /// A workgroup or domain of the network the server sees (MarshalNetworkGroup).
    /// </summary>
    public class clNetworkGroup : clConfigServerObject
    {
        public string Name { get; set; }

        public clNetworkGroup(clConfigServer server, MarshalNetworkGroup mGroup)
        {
            Server = server;
            Name = mGroup.Name;
        }

        public MarshalNetworkGroup CreateMarshal()
        {
            return new MarshalNetworkGroup { Name = Name };
        }

        public static List<clNetworkGroup> GetAll(clConfigServer server)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetNetworkGroup().Select(mGroup => new clNetworkGroup(server, mGroup)).ToList();
        }
    }
}
