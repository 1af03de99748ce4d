namespace GARVOLIX.Synchronization.SyncSchemes
{
    /// <summary>
    /// Сlass provides information about the child table, the column with the foreign key of the parent table column and the name of the foreign key.
    /// </summary>
    public class SyncSchemeDataRelation
    {
        /// <summary>
        /// Parent table name.
        /// </summary>
        public string ParentTable { get; set; }

        /// <summary>
        /// Parent column name.
        /// </summary>
        public string ParentColumn { get; set; }

        /// <summary>
        /// Child table name.
        /// </summary>
        public string ChildTable { get; set; }

        /// <summary>
        /// Child column name.
        /// </summary>
        public string ChildColumn { get; set; }

        /// <summary>
        /// Key name
        /// </summary>
        public string KeyName { get; set; }
    }
}
