namespace GARVOLIX.Synchronization.Enums
{
    /// <summary>
    /// Synchronization stage
    /// </summary>
    public enum SyncStagedProgress
    {
        /// <summary>
        /// Synchronization started
        /// </summary>
        Started,

        /// <summary>
        /// Synchronization stop
        /// </summary>
        Stopped,

        /// <summary>
        /// Synchronization error
        /// </summary>
        Error
    }
}
