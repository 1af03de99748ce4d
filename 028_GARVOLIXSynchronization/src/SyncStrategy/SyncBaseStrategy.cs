using GARVOLIX.Synchronization.Patches;

namespace GARVOLIX.Synchronization.SyncStrategy
{
    /// <summary>
    /// A way to read the changes of a table from one side and to apply them on the other; T is the
    /// kind of patch the strategy reads and applies.
    /// </summary>
    public abstract class SyncBaseStrategy<T> where T : ChangeBatch
    {
        /// <summary>
        /// Reads the changes of the table; with objectId only those of the object with that GUID.
        /// </summary>
        public abstract T GetChanges(string tableName, string objectId = null);

        /// <summary>
        /// Applies the patch and counts the deleted, updated and inserted records.
        /// </summary>
        public abstract ApplyChangesStatistics ApplyChanges(T changeBatch);
    }
}
