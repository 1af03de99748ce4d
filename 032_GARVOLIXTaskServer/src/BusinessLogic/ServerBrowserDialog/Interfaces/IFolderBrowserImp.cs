using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces
{
    /// <summary>
    /// Server file system browsing, plus the free/total space and write checks the archive uses.
    /// </summary>
    internal interface IFolderBrowserImp : IFolderBrowserFacade
    {
        long GetFreeSpaceOnDrive(string path);

        long GetTotalSpaceOnDrive(string path);

        bool IsDirectoryWritable(string path);

        bool IsExistFile(string path);

        long GetFreeSpace(string path, long recordFolderMaxSize);
    }
}
