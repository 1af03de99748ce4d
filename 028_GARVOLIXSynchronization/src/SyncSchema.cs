namespace GARVOLIX.Synchronization
{
    /// <summary>
    /// Схема синхронизации. будет совпадать с реализацией
    /// </summary>
    public class SyncSchema
    {
        /// <summary>
        /// Название схемы. Для технологического обеспечения, так как схема может иметь несколько реализаций
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Starts empty; the setter may replace it, including with null.
        /// </summary>
        private SyncSchemaTableCollection _syncSchemaTableCollection = new SyncSchemaTableCollection();
        public SyncSchemaTableCollection SyncSchemaTableCollection
        {
            get { return _syncSchemaTableCollection; }
            set { _syncSchemaTableCollection = value; }
        }
    }
}
