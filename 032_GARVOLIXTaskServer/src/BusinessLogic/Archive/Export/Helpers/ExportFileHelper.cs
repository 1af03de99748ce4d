/*
 * Deletes a file or directory through the shared file system helper, passing 10 and routing error
 * messages to the export error log.
 */
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Helpers
{
    static class ExportFileHelper
    {
        public static void DeleteFileOrDirectory(string path)
        {
            FileSystemHelper.DeleteFileOrDirectory(path, 10, ErrorCallback);
        }

        static void ErrorCallback(string s)
        {
            ExportLogger.Error(s);
        }
    }
}
