/*
 * Wraps one shared folder of a network computer, together with the configuration server that
 * reported it. GetAll sends the computer's marshal to that server's folder browser facade and
 * wraps each share it returns, taking the name and path exactly as given.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;

namespace GARVOLIX.Client.FileSystemBrowser.Server
{
    /// <summary>
    /// A shared folder of a network computer the server sees (MarshalNetworkComputerShare).
    /// </summary>
    public class clNetworkComputerShare : clConfigServerObject
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public clNetworkComputerShare(clConfigServer server, MarshalNetworkComputerShare mShare)
        {
            Server = server;
            Name = mShare.Name;
            Path = mShare.Path;
        }

        public static List<clNetworkComputerShare> GetAll(clConfigServer server, clNetworkComputer computer)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetNetworkComputerShares(computer.CreateMarshal())
                                 .Select(mShare => new clNetworkComputerShare(server, mShare)).ToList();
        }
    }
}
