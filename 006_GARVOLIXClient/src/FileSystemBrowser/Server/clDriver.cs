using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;

namespace GARVOLIX.Client.FileSystemBrowser.Server
{
    /// <summary>
    /// A drive of a server (MarshalDriver).
    /// </summary>
    public class clDriver : clConfigServerObject
    {
        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// MarshalDriver carries no drive type: a server's drive stays Unknown (the default).
        /// </summary>
        public DriveType DriveType { get; set; }

        public clDriver(clConfigServer server, MarshalDriver mDriver)
        {
            Server = server;
            Name = mDriver.Name;
            Path = mDriver.Path;
        }

        public static List<clDriver> GetAll(clConfigServer server)
        {
            return ProcessManager.GetFolderBrowserFacade(server).GetDriversInfo().Select(mDriver => new clDriver(server, mDriver)).ToList();
        }
    }
}
