using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
    /// <summary>
    /// Helper class to handle file naming
    /// </summary>
    internal static class FileNamingHelper
    {
        #region Internal Properties
        /// <summary>
        /// Name pattern for files
        /// </summary>
        public static string Pattern = "yy-MM-dd-HH-mm-ss-fff";
        #endregion

        #region Internal Methods
        /// <summary>
        /// Generate a valid file name
        /// </summary>
        /// <param name="startDate">start date of the record</param>
        /// <param name="extension">(optional)file extension</param>
        internal static string GenerateFileName(DateTime startDate, string extension = null)
        {
            // Null and empty both give a name with no dot, for example "24-03-05-14-07-09-123".
            if (string.IsNullOrEmpty(extension))
            {
                return startDate.ToString(Pattern);
            }
            else
            {
                // The extension is expected without a leading dot, since one is added here.
                return string.Format("{0}.{1}", startDate.ToString(Pattern), extension);
            }
        }
        #endregion
    }
}
