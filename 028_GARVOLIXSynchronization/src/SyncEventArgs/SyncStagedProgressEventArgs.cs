using System;

namespace GARVOLIX.Synchronization.SyncEventArgs
{
    /// <summary>
    /// Provides information about the progress of synchronization
    /// </summary>
    public class SyncStagedProgressEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Table name
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Statistics on the application of changes
        /// </summary>
        public ApplyChangesStatistics Statistics { get; private set; }

        /// <summary>
        /// number of the current table being applied to the number of changes
        /// </summary>
        public int CurentTableIndex { get; private set; }

        /// <summary>
        /// Number of tables that are applied to the number of changes
        /// </summary>
        public int TableCount { get; private set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncStagedProgressEventArgs"/> class.
        /// </summary>
        /// <param name="tableName">Имя таблицы.</param>
        /// <param name="statistics">Статистика по применению изменений.</param>
        /// <param name="curentTableIndex">Порядокый номер текущей применяемой таблицы.</param>
        /// <param name="tableCount">Количество таблиц к которым применяются изменения.</param>
        public SyncStagedProgressEventArgs(string tableName, ApplyChangesStatistics statistics, int curentTableIndex,
            int tableCount)
        {
            // No argument is validated. A null table name or statistics object is kept as given.
            TableName = tableName;
            Statistics = statistics;
            // Index and count together let a handler show progress, e.g. index 3 with count 10.
            // Whether the index starts at zero or one is up to the caller, and nothing here checks
            // it against TableCount.
            CurentTableIndex = curentTableIndex;
            TableCount = tableCount;
        }
    }
}
