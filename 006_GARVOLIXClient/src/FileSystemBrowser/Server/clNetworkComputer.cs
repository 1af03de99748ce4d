/*
 * Wraps a computer that the configuration server finds in a network group, and keeps that server
 * so later calls go back to it. GetAll asks the server's folder browser facade for the computers
 * of one group. CreateMarshal rebuilds the marshal that clNetworkComputerShare.GetAll sends to
 * list this computer's shares.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;

namespace GARVOLIX.Client.FileSystemBrowser.Server
{
    /// <summary>
    /// A computer of a network group the server sees (MarshalNetworkComputer).
    /// </summary>
    public class clNetworkComputer : clConfigServerObject
    {
        public string Name { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// The computer's UNC path, e.g. \\HOST.
        /// </summary>
        public string Path
        {
            get { return @"\\" + Name; }
        }

        public clNetworkComputer(clConfigServer server, MarshalNetworkComputer mComputer)
        {
            Server = server;
            Name = mComputer.Name;
            // A computer without a group gets an empty group name, so CreateMarshal then sends a
            // group whose name is empty.
            GroupName = mComputer.Group != null ? mComputer.Group.Name : string.Empty;
        }

        public MarshalNetworkComputer CreateMarshal()
        {
            return new MarshalNetworkComputer { Name = Name, Group = new MarshalNetworkGroup { Name = GroupName } };
        }

        public static List<clNetworkComputer> GetAll(clConfigServer server, clNetworkGroup group)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetNetworkComputers(group.CreateMarshal())
                                 .Select(mComputer => new clNetworkComputer(server, mComputer)).ToList();
        }
    }
}
