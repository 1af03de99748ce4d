namespace GARVOLIX.Synchronization.SyncSchemes
{
    /// <summary>
    /// Describes the device hierarchy of data synchronization
    /// </summary>
    public class SyncSchema
    {
        /// <summary>
        /// Starts as an empty collection, so tables can be added without creating one first.
        /// </summary>
        private SyncSchemaTableCollection _syncSchemaTableCollection = new SyncSchemaTableCollection();

        /// <summary>
        /// Scheme name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// List of tables that are synchronized hierarchy
        /// </summary>
        public SyncSchemaTableCollection SyncSchemaTableCollection
        {
            get { return _syncSchemaTableCollection; }
            // The setter accepts null, and the getter then returns null.
            set { _syncSchemaTableCollection = value; }
        }
    }
}
