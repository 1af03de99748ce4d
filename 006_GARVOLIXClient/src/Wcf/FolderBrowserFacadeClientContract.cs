/*
 * Client-side proxy for a server's file-system view: folder and drive details, network groups,
 * computers and shares, free and total space, and existence and writability checks. Every method
 * is a one-line pass-through that hands a lambda to the inherited wrapper, which invokes the
 * IFolderBrowserFacade operation of the same name on the server described by ServerMetadata. The
 * class declares no fields of its own, so the inherited wrapper is the only state that the calls
 * share.
 */
namespace GARVOLIX.Client.Wcf
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;
    using GARVOLIX.Task.Core.DiscoveryServers;
    using GARVOLIX.TaskClient.Core.Wcf;
    using GARVOLIX.TaskServer.Interface.Interfaces;

    /// <summary>
    /// Used by client application to communicate with tasks server
    /// </summary>
    public class FolderBrowserFacadeClientContract : ClientContract<IFolderBrowserFacade>, IFolderBrowserFacade
    {
        /// <summary>
        /// Buffered transfer mode makes WCF hold each full message in memory before delivery, which
        /// also applies to the list and dictionary results such as GetDriversInfo and
        /// GetFreeSpaceOnDrives.
        /// </summary>
        public FolderBrowserFacadeClientContract(ServerMetadata serverMetadata) : base(serverMetadata, TransferMode.Buffered)
        {
        }

        /// <summary>
        /// Fixed name returned through the base class's overridable property; editing it changes
        /// the name the base class is given for this facade.
        /// </summary>
        protected override string WcfEndpointName { get { return "FolderBrowserFacade"; } }

        public string GetDesktopPath()
        {
            return wrapper.Execute(proxy => proxy.GetDesktopPath());
        }

        public MarshalFolder GetDesktopInfo()
        {
            return wrapper.Execute(proxy => proxy.GetDesktopInfo());
        }

        public string GetMyDocumentPath()
        {
            return wrapper.Execute(proxy => proxy.GetMyDocumentPath());
        }

        public MarshalFolder GetMyDocumentInfo()
        {
            return wrapper.Execute(proxy => proxy.GetMyDocumentInfo());
        }

        public MarshalFolder GetFolderInfo(string path)
        {
            return wrapper.Execute(proxy => proxy.GetFolderInfo(path));
        }

        public List<MarshalDriver> GetDriversInfo()
        {
            return wrapper.Execute(proxy => proxy.GetDriversInfo());
        }

        public MarshalFolder Save(MarshalFolder folder)
        {
            return wrapper.Execute(proxy => proxy.Save(folder));
        }

        public List<MarshalNetworkGroup> GetNetworkGroup()
        {
            return wrapper.Execute(proxy => proxy.GetNetworkGroup());
        }

        /// <summary>
        /// Takes a group object of the kind GetNetworkGroup returns, and each computer it yields
        /// can in turn be passed to GetNetworkComputerShares, giving a groups, computers, shares
        /// chain.
        /// </summary>
        public List<MarshalNetworkComputer> GetNetworkComputers(MarshalNetworkGroup group)
        {
            return wrapper.Execute(proxy => proxy.GetNetworkComputers(group));
        }

        public List<MarshalNetworkComputerShare> GetNetworkComputerShares(MarshalNetworkComputer networkComputer)
        {
            return wrapper.Execute(proxy => proxy.GetNetworkComputerShares(networkComputer));
        }

        public long FolderSize(string path)
        {
            return wrapper.Execute(proxy => proxy.FolderSize(path));
        }

        public bool IsFolderEmpty(string path)
        {
            return wrapper.Execute(proxy => proxy.IsFolderEmpty(path));
        }

        public IDictionary<string, long> GetFreeSpaceOnDrives()
        {
            return wrapper.Execute(proxy => proxy.GetFreeSpaceOnDrives());
        }

        public long GetFreeSpaceOnDrive(string path)
        {
            return wrapper.Execute(proxy => proxy.GetFreeSpaceOnDrive(path));
        }

        public bool IsDirectoryWritable(string path)
        {
            return wrapper.Execute(proxy => proxy.IsDirectoryWritable(path));
        }

        public long GetTotalSpaceOnDrive(string path)
        {
            return wrapper.Execute(proxy => proxy.GetTotalSpaceOnDrive(path));
        }

        public bool IsExistFile(string path)
        {
            return wrapper.Execute(proxy => proxy.IsExistFile(path));
        }

        public long GetFreeSpace(string path, long recordFolderMaxSize)
        {
            // The lambda captures both arguments, so they travel together in a single call and the
            // server's result is returned as is.
            return wrapper.Execute(proxy => proxy.GetFreeSpace(path, recordFolderMaxSize));
        }
    }
}
