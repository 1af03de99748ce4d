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
        Download
    }
}
