/*
 * Answers folder-browser requests about desktop and document folders, drives, network groups,
 * computers and shares, folder sizes and disk space by passing each call straight to an
 * IFolderBrowserImp. Arguments and results go through unchanged, so null paths, missing folders
 * and I/O errors are handled, or not, by the implementation alone. Network browsing runs as a
 * chain: a group from GetNetworkGroup is passed to GetNetworkComputers, and a computer from that
 * to GetNetworkComputerShares.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.ServerBrowserDialog
{
	public class FolderBrowserFacade :IFolderBrowserFacade
	{
		/// <summary>
		/// Looked up once per facade instance through the container; every member below uses this
		/// same reference.
		/// </summary>
		private readonly IFolderBrowserImp _folderBrowserImp = IoCServiceServer.Instance.Get<IFolderBrowserImp>();

		public string GetDesktopPath()
		{
			return _folderBrowserImp.GetDesktopPath();
		}

		public MarshalFolder GetDesktopInfo()
		{
			return _folderBrowserImp.GetDesktopInfo();
		}

		public string GetMyDocumentPath()
		{
			return _folderBrowserImp.GetMyDocumentPath();
		}

		public MarshalFolder GetMyDocumentInfo()
		{
			return _folderBrowserImp.GetMyDocumentInfo();
		}

		public MarshalFolder GetFolderInfo(string path)
		{
			return _folderBrowserImp.GetFolderInfo(path);
		}

		public List<MarshalDriver> GetDriversInfo()
		{
			return _folderBrowserImp.GetDriversInfo();
		}

		public List<MarshalNetworkGroup> GetNetworkGroup()
		{
			return _folderBrowserImp.GetNetworkGroup();
		}

		public List<MarshalNetworkComputer> GetNetworkComputers(MarshalNetworkGroup group)
		{
			return _folderBrowserImp.GetNetworkComputers(group);
		}

		public List<MarshalNetworkComputerShare> GetNetworkComputerShares(MarshalNetworkComputer networkComputer)
		{
			return _folderBrowserImp.GetNetworkComputerShares(networkComputer);
		}

        /// <summary>
        /// Returns whatever MarshalFolder the implementation hands back, not necessarily the
        /// instance passed in.
        /// </summary>
        public MarshalFolder Save(MarshalFolder folder)
        {
            return _folderBrowserImp.Save(folder);
        }

	    public long FolderSize(string path)
	    {
	        return _folderBrowserImp.FolderSize(path);
	    }

		public bool IsFolderEmpty(string path)
		{
		    return _folderBrowserImp.IsFolderEmpty(path);
		}

	    public IDictionary<string, long> GetFreeSpaceOnDrives()
	    {
	        return _folderBrowserImp.GetFreeSpaceOnDrives();
	    }

		public long GetFreeSpaceOnDrive(string path)
		{
			return _folderBrowserImp.GetFreeSpaceOnDrive(path);
		}

		public bool IsDirectoryWritable(string path)
		{
			return _folderBrowserImp.IsDirectoryWritable(path);
		}

		public long GetTotalSpaceOnDrive(string path)
		{
			return _folderBrowserImp.GetTotalSpaceOnDrive(path);
		}

		public bool IsExistFile(string path)
		{
			return _folderBrowserImp.IsExistFile(path);
		}

		/// <summary>
		/// recordFolderMaxSize is forwarded as is; how it bounds the result is decided by the
		/// implementation.
		/// </summary>
		public long GetFreeSpace(string path, long recordFolderMaxSize)
		{
			return _folderBrowserImp.GetFreeSpace(path, recordFolderMaxSize);
		}
	}
}
