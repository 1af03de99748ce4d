/*
 * Carries out the SQL for whole-table synchronisation: deleting rows a patch no longer holds
 * together with their dependent child rows, checking whether a record exists, and building UPDATE
 * text and its parameters. It also detaches EVENT and RECORD_FILE from CHANNEL ids for a session.
 * PrepareDatabase drops the foreign keys and adds temporary columns, and PrepareTempData saves
 * each row's channel GUID. PrepareCommitDatabase maps the GUIDs back to current channel ids and
 * removes rows left without one, and CommitDatabase drops the columns and restores the keys. Every
 * statement goes through the provider's command and parameter factories, on the connection and
 * transaction passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncSchemes;

namespace GARVOLIX.Synchronization.SyncStrategy
{
    internal class SyncDataBaseStrategy : SyncDataTableBaseStrategy<ChangeTableBatch>
    {
        #region constructor

        public SyncDataBaseStrategy(SyncDatabaseProvider provider, IDbTransaction transaction, IDbConnection connection,
            SyncSchema syncSchema, ISyncLogger logger)
                : base(provider, transaction, connection, syncSchema, logger)
        {
        }
        #endregion

        protected override ChangeTableBatch CreateChangeBatch(DataTable dataTable, string objectGuid = null)
        {
            // Wraps the read table in a table-wide batch.
            return new ChangeTableBatch(dataTable);
        }

        /// <summary>
        /// Deletes every row of the table that the patch doesn't hold (the source no longer has it),
        /// first removing, row by row, all dependent rows in child tables. With an empty patch the
        /// final bulk delete empties the table. The count is that of the rows the patch doesn't hold.
        /// </summary>
        protected override int DeleteAllWithChild(SyncSchemaTable table, DataTable patch)
        {
            // Each patch row becomes one key string of its primary-key values, in PrimaryColumn
            // order, joined by '|'; a row with ID 5 gives "5", and a composite key (1, 2) gives
            // "1|2".
            var patchKeys = new HashSet<string>(patch.Rows.Cast<DataRow>().Select(row =>
                string.Join("|", table.PrimaryColumn.Select(column => Convert.ToString(row[column])))));
            var deleted = 0;
            var listPrimaryColumn = SelectByPrimaryColumns(table);
            _logger.Debug(Resource.SyncDatabaseProvider_DeleteAllRecordsInTable, table.Name);

            // Only the primary-key columns are read, comma-separated in PrimaryColumn order.
            var selectAllCommandText = string.Format("select {0} from {1}", listPrimaryColumn, table.Name);
            using (var selectCommand = _provider.CreateCommand(selectAllCommandText, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, selectAllCommandText);
                var reader = selectCommand.ExecuteReader();
                while (reader.Read())
                {
                    var dictionaryValuePK = new Dictionary<string, int>();
                    for (var i = 0; i < table.PrimaryColumn.Count; i++)
                    {
                        // Key values are read as 32-bit integers, so every primary-key column of
                        // the table must hold one.
                        dictionaryValuePK.Add(table.PrimaryColumn[i], reader.GetInt32(i));
                    }
                    // The database row's key is built the same way as the patch keys, so a row the
                    // patch holds is skipped; with rows 1, 2 and 3 and a patch holding 2, rows 1
                    // and 3 are deleted and the count becomes 2.
                    if (patchKeys.Contains(string.Join("|", dictionaryValuePK.Values)))
                    {
                        continue;
                    }
                    deleted++;
                    // Each key column is handed on separately: the rows that depend on it are
                    // removed first, then the row is deleted where that column equals the value.
                    foreach (var p in dictionaryValuePK)
                    {
                        DeleteAllRecordsByForeignKey(table.Name, p.Key, p.Value);
                    }
                }
            }
            // With an empty patch, each row was already deleted one by one above, and the bulk
            // delete adds the count of any rows it still removes.
            return patch.Rows.Count == 0 ? deleted + DeleteAllRecords(table.Name) : deleted;
        }

        protected override bool IsExistRecordInDatabase(SyncSchemaTable table, DataRow row)
        {
            // Selects a constant where every key column equals its parameter; ExecuteScalar gives
            // null when no row matches, so a non-null result means the row exists.
            var commandText = string.Format("select 1 from {0} where {1}", table.Name, WhereByPrimaryKeys(table));
            using (var command = _provider.CreateCommand(commandText, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandText);
                // Only key columns are bound, in schema column order, each parameter named after
                // its column.
                foreach (var column in table.SyncSchemaColumnCollection)
                {
                    if (table.PrimaryColumn.Contains(column.Name))
                    {
                        command.Parameters.Add(_provider.CreateParameter(column.Name, row[column.Name]));
                    }
                }
                return command.ExecuteScalar() != null;
            }
        }

        protected override string UpdateCommand(SyncSchemaTable table, DataRow row)
        {
            var listColumnEquals = new StringBuilder();

            listColumnEquals.AppendFormat("UPDATE {0} SET ", table.Name);
            int i = 0;
            foreach (var column in table.SyncSchemaColumnCollection)
            {
                if (i > 0)
                {
                    listColumnEquals.Append(", ");
                }
                // Column names in SET are double-quoted, while the WHERE keys are not; columns ID
                // and NAME keyed on ID give: UPDATE T SET "ID" = @ID, "NAME" = @NAME WHERE ID =
                // @ID.
                listColumnEquals.AppendFormat(@"""{0}"" = @{0}", column.Name);
                i++;
            }

            // The WHERE parameters reuse the column parameter names, which ColumnMappingValues
            // binds for every schema column, key columns included.
            listColumnEquals.AppendFormat(" WHERE {0} ", WhereByPrimaryKeys(table));

            return listColumnEquals.ToString();
        }

        protected override void ColumnMappingValues(SyncSchemaTable table, DataRow row, IDbCommand command)
        {

            // Adds one parameter per schema column, named after the column and filled from the
            // row's value for that column, and logs each one.
            foreach(var column in table.SyncSchemaColumnCollection)
            {
                _logger.Debug(Resource.SyncDatabaseProvider_CommandParameter, column.Name, row[column.Name]);
                command.Parameters.Add(_provider.CreateParameter(column.Name, row[column.Name]));
            }
        }

        /// <summary>
        /// Drops both channel foreign keys and adds temporary columns for the channel GUID and a
        /// new channel id; each step first checks the catalogue, so a repeated run skips whatever
        /// is already done.
        /// </summary>
        public void PrepareDatabase()
        {
            if(IsExistFK("FK_EVENT_CHANNEL"))
            {
                ExecuteNonQuery("ALTER TABLE EVENT DROP CONSTRAINT FK_EVENT_CHANNEL;");
            }
            if(IsExistFK("FK_RF_CHANNEL"))
            {
                ExecuteNonQuery("ALTER TABLE RECORD_FILE DROP CONSTRAINT FK_RF_CHANNEL;");
            }
            if(!IsExistColumn("EVENT", "CH_GUID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE EVENT ADD CH_GUID_TEMP CHAR(38);");
            }
            if(!IsExistColumn("EVENT", "CH_ID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE EVENT ADD CH_ID_TEMP integer;");
            }
            if(!IsExistColumn("RECORD_FILE", "CH_GUID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE RECORD_FILE ADD CH_GUID_TEMP CHAR(38);");
            }
            if (!IsExistColumn("RECORD_FILE", "CH_ID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE RECORD_FILE ADD CH_ID_TEMP integer;");
            }
        }

        public void PrepareTempData()
        {
            // Saves, for each EVENT and RECORD_FILE row, the GUID of the channel its CHANNEL_ID
            // points to, so the link can be rebuilt by GUID once channel ids change; rows whose
            // CHANNEL_ID matches no channel get null.
            if(IsExistColumn("EVENT", "CH_GUID_TEMP"))
            {
                ExecuteNonQuery("UPDATE EVENT e SET CH_GUID_TEMP = (SELECT GUID FROM CHANNEL ch WHERE ch.ID = e.CHANNEL_ID);");
            }
            if (IsExistColumn("RECORD_FILE", "CH_GUID_TEMP"))
            {
                ExecuteNonQuery("UPDATE RECORD_FILE rf SET CH_GUID_TEMP = (SELECT GUID FROM CHANNEL ch WHERE ch.ID = rf.CHANNEL_ID);");
            }
        }

        public void PrepareCommitDatabase()
        {
            if (IsExistColumn("EVENT", "CH_GUID_TEMP"))
            {
                // Finds the channel id again by GUID, comparing case-insensitively, so a saved
                // GUID in upper case still matches a lower-case CHANNEL.GUID.
                ExecuteNonQuery("UPDATE EVENT ev SET CH_ID_TEMP = (SELECT ID FROM CHANNEL ch WHERE lower(ch.GUID) = lower(ev.ch_guid_temp))");
                // Link rows whose EVENT_ID points at an event without a matching channel are
                // removed before those events.
                ExecuteNonQuery(
                    "DELETE FROM EVENT_RECORD_FILE_LINK WHERE EVENT_ID in (SELECT ID FROM EVENT WHERE CH_ID_TEMP IS NULL);");
                ExecuteNonQuery("DELETE FROM EVENT WHERE CH_ID_TEMP IS NULL;");
                // CHANNEL_ID is overwritten only after the unmatched rows are gone, so every
                // remaining row gets a non-null id.
                ExecuteNonQuery("UPDATE EVENT SET CHANNEL_ID = CH_ID_TEMP;");
            }

            if (IsExistColumn("RECORD_FILE", "CH_GUID_TEMP"))
            {
                ExecuteNonQuery("UPDATE RECORD_FILE rf SET CH_ID_TEMP = (SELECT ID FROM CHANNEL ch WHERE lower(ch.GUID) = lower(rf.ch_guid_temp))");
                // The same remapping for RECORD_FILE: rows without a matching channel are deleted,
                // and the rest take the new channel id.
                ExecuteNonQuery("DELETE FROM RECORD_FILE WHERE CH_ID_TEMP IS NULL;");
                ExecuteNonQuery("UPDATE RECORD_FILE SET CHANNEL_ID = CH_ID_TEMP;");
            }
        }

        public void CommitDatabase()
        {
            // Drops the four temporary columns and then re-adds the two foreign keys, each only
            // where the catalogue shows it is needed, so the method can run more than once.
            if(IsExistColumn("EVENT", "CH_GUID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE EVENT DROP CH_GUID_TEMP;");
            }
            if(IsExistColumn("EVENT", "CH_ID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE EVENT DROP CH_ID_TEMP;");
            }
            if (IsExistColumn("RECORD_FILE", "CH_GUID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE RECORD_FILE DROP CH_GUID_TEMP;");
            }
            if (IsExistColumn("RECORD_FILE", "CH_ID_TEMP"))
            {
                ExecuteNonQuery("ALTER TABLE RECORD_FILE DROP CH_ID_TEMP;");
            }

            if (!IsExistFK("FK_EVENT_CHANNEL"))
            {
                ExecuteNonQuery("ALTER TABLE EVENT ADD CONSTRAINT FK_EVENT_CHANNEL FOREIGN KEY (CHANNEL_ID) REFERENCES CHANNEL(ID);");
            }
            if (!IsExistFK("FK_RF_CHANNEL"))
            {
                ExecuteNonQuery("ALTER TABLE RECORD_FILE ADD CONSTRAINT FK_RF_CHANNEL FOREIGN KEY (CHANNEL_ID) REFERENCES CHANNEL(ID);");
            }
        }

        /// <summary>
        /// Deletes the row of the table whose primaryColumn equals idFromDatabase, after first
        /// deleting, depth-first, the dependent rows in each child table named by the provider's
        /// relations.
        /// </summary>
        private void DeleteAllRecordsByForeignKey(string table, string primaryColumn, int idFromDatabase)
        {
            _logger.Debug(Resource.SyncDatabaseProvider_DeleteAllRecordsByForeignKey, table, primaryColumn, idFromDatabase);
            var metadataTableChilds = _provider.GetChildSyncSchemeDataRelation(table);

            foreach (var metadataTableChild in metadataTableChilds)
            {
                _logger.Debug(Resource.SyncDatabaseProvider_DeleteRecordInTable, metadataTableChild.ParentTable, metadataTableChild.ChildTable);
                var primaryColumns = _provider.SelectPrimaryColumnsByTables(metadataTableChild.ChildTable);
                // A child with a composite key is cleared in one statement on the foreign-key
                // column, without going further down.
                if(primaryColumns.Count > 1)
                {
                    DeleteAllRecordsInLinkTable(metadataTableChild.ChildTable, metadataTableChild.ChildColumn, idFromDatabase);   
                }
                else
                {
                    // With a single-column key, the key column stays in the list whether or not it
                    // is the foreign-key column: it is removed and, if that leaves the list empty,
                    // added back.
                    if (primaryColumns.Remove(metadataTableChild.ChildColumn) && primaryColumns.Count == 0)
                    {
                        primaryColumns.Add(metadataTableChild.ChildColumn);
                    }
                    var selectPrimaryColumnsCommaText = SelectByColumns(primaryColumns);
                    var idsToDelete = new List<int>();

                    // A child ITEM keyed on ID with foreign key PARENT_ID gives: select distinct
                    // ID from ITEM where PARENT_ID = @PARENT_ID.
                    var selectChildCommandText =
                        string.Format("select distinct {0} from {1} where {2} = @{2}", 
                                    selectPrimaryColumnsCommaText, metadataTableChild.ChildTable, metadataTableChild.ChildColumn);
                    using (var command = _provider.CreateCommand(
                        string.Format(selectChildCommandText, table),
                        _connection, _transaction))
                    {
                        _logger.Debug(Resource.SyncDatabaseProvider_Command, selectChildCommandText);
                        command.Parameters.Add(_provider.CreateParameter(metadataTableChild.ChildColumn, idFromDatabase));
                        var reader = command.ExecuteReader();
                        // Child ids are collected without duplicates, and the command is disposed
                        // before any recursive delete runs.
                        while (reader.Read())
                        {
                            var id = reader.GetInt32(0);
                            if(!idsToDelete.Contains(id))
                            {
                                idsToDelete.Add(id);
                            }
                        }
                    }
                    foreach(var id in idsToDelete)
                    {
                        // Each child is handled by this same method, so grandchildren go before
                        // children and children before this row.
                        DeleteAllRecordsByForeignKey(metadataTableChild.ChildTable, primaryColumns.First(), id);
                    }
                }
            }
            // The row itself is deleted last, after all its dependents.
            DeleteRecordByPrimaryKey(table, primaryColumn, idFromDatabase);
        }

        private void DeleteRecordByPrimaryKey(string table, string primaryColumn, int idFromDatabase)
        {
            var deleteRecordChildCommandText = string.Format("delete from {0} where {1} = @{1}", table, primaryColumn);
            using (var deleteCommand = _provider.CreateCommand(
                string.Format(deleteRecordChildCommandText, table),
                _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, deleteRecordChildCommandText);
                deleteCommand.Parameters.Add(_provider.CreateParameter(primaryColumn, idFromDatabase));
                deleteCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the number of rows the delete reports as affected.
        /// </summary>
        private int DeleteAllRecords(string table)
        {
            var deleteRecordChildCommandText = string.Format("delete from {0}", table);
            using (var deleteCommand = _provider.CreateCommand(
                string.Format(deleteRecordChildCommandText, table),
                _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, deleteRecordChildCommandText);
                return deleteCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Used for composite-key children: every row whose given column equals the id is removed
        /// in one statement.
        /// </summary>
        private void DeleteAllRecordsInLinkTable(string table, string primaryColumn, int idFromDatabase)
        {
            var deleteRecordChildCommandText = string.Format("delete from {0} where {1} = @{1}", table, primaryColumn);
            using (var deleteCommand = _provider.CreateCommand(
                deleteRecordChildCommandText,
                _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, deleteRecordChildCommandText);
                deleteCommand.Parameters.Add(_provider.CreateParameter(primaryColumn, idFromDatabase));
                deleteCommand.ExecuteReader();
            }
        }

        private StringBuilder SelectByPrimaryColumns(SyncSchemaTable table)
        {
            return SelectByColumns(table.PrimaryColumn);
        }

        /// <summary>
        /// Joins the column names with ", "; [ID, CODE] gives "ID, CODE", and an empty list gives
        /// an empty string.
        /// </summary>
        private StringBuilder SelectByColumns(List<string> columns)
        {
            int i = 0;
            var stringBuilder = new StringBuilder();
            foreach (var column in columns)
            {
                if (i > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.AppendFormat(@"{0}", column);
                i++;
            }
            return stringBuilder;
        }

        private StringBuilder WhereByPrimaryKeys(SyncSchemaTable table)
        {
            int i = 0;
            var whereColumns = new StringBuilder();
            foreach (var pk in table.PrimaryColumn)
            {
                if (i > 0)
                {
                    whereColumns.Append(" AND ");
                }
                whereColumns.AppendFormat("{0} = @{0}", pk);
                i++;
            }
            return whereColumns;
        }

        /// <summary>
        /// Every statement runs on the strategy's connection and transaction and is logged first.
        /// </summary>
        private void ExecuteNonQuery(string commandText)
        {
            using (var command = _provider.CreateCommand(commandText, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandText);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Looks the name up among the system index records; a non-null scalar means an index of
        /// that name exists.
        /// </summary>
        private bool IsExistFK(string index)
        {
            var commandText = " SELECT 1 FROM RDB$INDICES where RDB$INDEX_NAME = @indexName";
            using(var command = _provider.CreateCommand(commandText, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandText);
                command.Parameters.Add(_provider.CreateParameter("indexName", index));
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Checks the system field records for the table and column names, matched exactly as
        /// given.
        /// </summary>
        private bool IsExistColumn(string table, string column)
        {
            var commandText =
                "select 1 from RDB$RELATION_FIELDS rf where rf.RDB$RELATION_NAME = @tableName and rf.RDB$FIELD_NAME = @columnName";
            using (var command = _provider.CreateCommand(commandText, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandText);
                command.Parameters.Add(_provider.CreateParameter("tableName", table));
                command.Parameters.Add(_provider.CreateParameter("columnName", column));
                return command.ExecuteScalar() != null;
            }
        }
    }
}
