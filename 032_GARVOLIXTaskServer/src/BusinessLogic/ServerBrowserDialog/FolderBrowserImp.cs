/*
 * Answers server file-system queries for a remote folder-browsing dialog by handing each call to a
 * helper and returning its result unchanged. Folder, drive and network share listings go to the
 * injected file-system helper. Size, emptiness, free-space and writability checks go to the static
 * DriveHelper. Free space that takes the record folder's size limit into account comes from the
 * archive cleaner's directory helper. No state is kept apart from the cached file-system helper.
 */
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;
using System.IO;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog
{
    public class FolderBrowserImp : IFolderBrowserImp, IFolderBrowserFacade
    {
        #region IFolderBrowserFacade Members
        /// <summary>
        /// The helper is resolved once per instance and shared by all listing calls.
        /// </summary>
        private readonly IServerFileSystemHelper _fileSystemHelper = IoCServiceServer.Instance.Get<IServerFileSystemHelper>();


        public string GetDesktopPath()
        {
            return _fileSystemHelper.GetDesktopPath();
        }

        public MarshalFolder GetDesktopInfo()
        {
            return _fileSystemHelper.GetDesktopInfo();
        }

        public string GetMyDocumentPath()
        {
            return _fileSystemHelper.GetMyDocumentPath();
        }

        public MarshalFolder GetMyDocumentInfo()
        {
            return _fileSystemHelper.GetMyDocumentInfo();
        }

        public MarshalFolder GetFolderInfo(string path)
        {
            // The path is passed with false as the helper's second argument, and the helper builds
            // the folder's file and directory listing.
            return _fileSystemHelper.GetFilesAndDir(path, false);
        }

        public List<MarshalDriver> GetDriversInfo()
        {
            return _fileSystemHelper.GetDrives();
        }

        public List<MarshalNetworkGroup> GetNetworkGroup()
        {
            return _fileSystemHelper.GetNetworkGroup();
        }

        public List<MarshalNetworkComputer> GetNetworkComputers(MarshalNetworkGroup group)
        {
            return _fileSystemHelper.GetNetworkComputers(group);
        }

        public List<MarshalNetworkComputerShare> GetNetworkComputerShares(MarshalNetworkComputer networkComputer)
        {
            return _fileSystemHelper.GetNetworkComputerShares(networkComputer);
        }

        public MarshalFolder Save(MarshalFolder folder)
        {
            return _fileSystemHelper.Save(folder);
        }

        /// <summary>
        /// The drive and folder checks below go to DriveHelper's static methods instead of the
        /// injected helper.
        /// </summary>
        public long FolderSize(string path)
        {
            return DriveHelper.FolderSize(path);
        }

        public bool IsFolderEmpty(string path)
        {
            return DriveHelper.IsFolderEmpty(path);
        }

        public IDictionary<string, long> GetFreeSpaceOnDrives()
        {
            return DriveHelper.GetFreeSpaceOnDrives();
        }

        public long GetFreeSpaceOnDrive(string path)
        {
            return DriveHelper.GetFreeSpaceOnDrive(path);
        }

        public bool IsDirectoryWritable(string path)
        {
            return DriveHelper.IsDirectoryWritable(path);
        }

        public long GetTotalSpaceOnDrive(string path)
        {
            return DriveHelper.GetTotalSpaceOnDrive(path);
        }

        public bool IsExistFile(string path)
        {
            // File.Exists returns false rather than throwing for a null or invalid path, a
            // directory, or a file the caller cannot access.
            return File.Exists(path);
        }

        public long GetFreeSpace(string path, long recordFolderMaxSize)
        {
            // This helper is looked up from the container on every call instead of being cached in
            // a field.
            return IoCServiceServer.Instance.Get<IArchiveCleanerDirectoryHelper>().GetFreeSpace(path, recordFolderMaxSize);
        }
        #endregion

    }
}
