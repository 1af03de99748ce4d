using System.Data;
using System.Text;

using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncSchemes;

namespace GARVOLIX.Synchronization.SyncStrategy
{
    /// <summary>
    /// Reads a table's rows into a DataTable patch and writes patch rows back, on the provider's
    /// connection and session transaction. The schema table decides which columns are read and
    /// written; the strategies decide how a row is found, updated and bound.
    /// </summary>
    internal abstract class SyncDataTableBaseStrategy<T> : SyncBaseStrategy<T> where T : ChangeDataTableBatch
    {
        #region fields

        protected readonly SyncDatabaseProvider _provider;
        protected readonly IDbTransaction _transaction;
        protected readonly IDbConnection _connection;
        protected readonly SyncSchema _syncSchema;
        protected readonly ISyncLogger _logger;

        #endregion

        #region constructor

        protected SyncDataTableBaseStrategy(SyncDatabaseProvider provider, IDbTransaction transaction, IDbConnection connection,
            SyncSchema syncSchema, ISyncLogger logger)
        {
            _provider = provider;
            _transaction = transaction;
            _connection = connection;
            _syncSchema = syncSchema;
            _logger = logger;
        }

        #endregion

        #region abstract methods

        protected abstract T CreateChangeBatch(DataTable dataTable, string objectGuid = null);

        protected abstract bool IsExistRecordInDatabase(SyncSchemaTable table, DataRow row);

        protected abstract string UpdateCommand(SyncSchemaTable table, DataRow row);

        protected abstract void ColumnMappingValues(SyncSchemaTable table, DataRow row, IDbCommand command);

        #endregion

        /// <summary>
        /// Selects the schema columns of the table, all rows or, with objectId, the rows whose GUID
        /// matches it ignoring case. The DataTable is named after the table.
        /// </summary>
        public override T GetChanges(string tableName, string objectId = null)
        {
            _logger.Debug(Resource.SyncDataTableBaseStrategy_GetChangesFromTable, tableName);
            var table = _syncSchema.SyncSchemaTableCollection[tableName];

            var commandText = new StringBuilder("select ");
            commandText.Append(ColumnList(table, "\"{0}\""));
            commandText.AppendFormat(" from {0}", table.Name);
            if (objectId != null)
            {
                commandText.Append(" where lower(GUID) = lower(@objectGuid)");
            }

            using (var command = _provider.CreateCommand(commandText.ToString(), _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandText);
                if (objectId != null)
                {
                    command.Parameters.Add(_provider.CreateParameter("objectGuid", objectId));
                }

                var dataSet = new DataSet();
                _provider.CreateDbDataAdapter(command).Fill(dataSet);

                // The table leaves its DataSet so the patch carries it alone.
                var dataTable = dataSet.Tables[0];
                dataSet.Tables.Remove(dataTable);
                dataTable.TableName = tableName;

                return CreateChangeBatch(dataTable, objectId);
            }
        }

        /// <summary>
        /// Rows the source no longer holds are deleted first (a patch without rows empties the
        /// table). Then each row gets its parent links first, then is updated when the strategy finds
        /// it in the database, or inserted.
        /// </summary>
        public override ApplyChangesStatistics ApplyChanges(T changeBatch)
        {
            var statistics = new ApplyChangesStatistics();
            var table = _syncSchema.SyncSchemaTableCollection[changeBatch.TableName];

            statistics.Deleted = DeleteAllWithChild(table, changeBatch.Changes);

            foreach (DataRow row in changeBatch.Changes.Rows)
            {
                var dataRow = row;
                SaveParentRecords(changeBatch, table, ref dataRow);

                if (IsExistRecordInDatabase(table, dataRow))
                {
                    ExecuteSaveCommand(UpdateCommand(table, dataRow), table, dataRow);
                    statistics.Updated++;
                }
                else
                {
                    ExecuteSaveCommand(InsertCommand(table), table, dataRow);
                    statistics.Inserted++;
                }
            }

            _logger.Debug(Resource.SyncDataTableBaseStrategy_SavedRecord, statistics.Deleted, statistics.Updated, statistics.Inserted);
            return statistics;
        }

        /// <summary>
        /// With an empty patch (the source holds none) deletes every row of the table and returns how
        /// many went; a patch with rows deletes nothing here.
        /// </summary>
        protected virtual int DeleteAllWithChild(SyncSchemaTable table, DataTable patch)
        {
            if (patch.Rows.Count > 0)
            {
                return 0;
            }
            var commandText = string.Format("delete from {0}", table.Name);
            using (var command = _provider.CreateCommand(commandText, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandText);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Whole-table patches bring parent rows as tables of their own, applied earlier in the
        /// table order with their key values, so here the row's links stay as sent.
        /// </summary>
        protected virtual void SaveParentRecords(T patch, SyncSchemaTable table, ref DataRow dataRow)
        {
        }

        #region private methods

        /// <summary>
        /// Every schema column is inserted, each from the parameter named after it that
        /// ColumnMappingValues adds.
        /// </summary>
        private string InsertCommand(SyncSchemaTable table)
        {
            return string.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                table.Name, ColumnList(table, "\"{0}\""), ColumnList(table, "@{0}"));
        }

        private void ExecuteSaveCommand(string commandText, SyncSchemaTable table, DataRow row)
        {
            using (var command = _provider.CreateCommand(commandText, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandText);
                ColumnMappingValues(table, row, command);
                command.ExecuteNonQuery();
            }
        }

        private static StringBuilder ColumnList(SyncSchemaTable table, string format)
        {
            var columns = new StringBuilder();
            foreach (var column in table.SyncSchemaColumnCollection)
            {
                if (columns.Length > 0)
                {
                    columns.Append(", ");
                }
                columns.AppendFormat(format, column.Name);
            }
            return columns;
        }

        #endregion
    }
}
