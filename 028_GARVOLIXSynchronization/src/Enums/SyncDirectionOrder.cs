namespace GARVOLIX.Synchronization.Enums
{
    /// <summary>
    /// Direction synchronization
    /// </summary>
    public enum SyncDirectionOrder
    {
        /// <summary>
        /// From the mobile device
        /// </summary>
        Upload,

        /// <summary>
        /// From the main database
        /// </summary>
        Download,

        /// <summary>
        /// From the mobile device, then from the main database
        /// </summary>
        UploadAndDownload
    }
}
