/*
 * Applies record-level change batches in which rows are matched across databases by their GUID
 * column, compared case-insensitively through lower(), and not by ID. When a batch is built, each
 * row's parent rows are fetched and nested as ForeignKeyRows, recursively up the hierarchy. When a
 * row is saved, every parent it references is looked up by GUID in the target database, applied
 * first from the nested batch if it is missing, and the child's foreign key is rewritten to the
 * parent's local ID. Lookups and writes use the base class's _connection and _transaction, except
 * FindGuidById, which opens its own connection.
 */
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncSchemes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace GARVOLIX.Synchronization.SyncStrategy
{
    internal class SyncRecordStrategy : SyncDataTableBaseStrategy<ChangeTableRowBatch>
    {
        public SyncRecordStrategy(SyncDatabaseProvider provider, IDbTransaction transaction, IDbConnection connection, SyncSchema syncSchema, ISyncLogger logger) : base(provider, transaction, connection, syncSchema, logger)
        {

        }

        /// <summary>
        /// Wraps the table together with its nested parent rows, so the receiving side can create
        /// missing parents before it inserts the children.
        /// </summary>
        protected override ChangeTableRowBatch CreateChangeBatch(DataTable dataTable, string objectGuid = null)
        {
            IEnumerable<ChangeTableRowBatch> foreignKeyRows = GetForeignKeyRows(dataTable);

            return new ChangeTableRowBatch(dataTable, foreignKeyRows);
        }

        /// <summary>
        /// dataRow is changed in place: each non-null foreign key column is replaced with the ID
        /// the parent has in this database. patch.ForeignKeyRows must hold the parent rows as built
        /// by CreateChangeBatch.
        /// </summary>
        protected override void SaveParentRecords(ChangeTableRowBatch patch, SyncSchemaTable table, ref DataRow dataRow)
        {
            IEnumerable<SyncSchemeDataRelation> relations = _provider.GetParentSyncSchemeDataRelation(table.Name);

            // A table with no parent relations needs no remapping, so the row is kept as it is.
            if (relations == null || !relations.Any())
                return;

            foreach (SyncSchemeDataRelation relation in relations)
            {
                _logger.Debug(Resource.SyncRecordStrategy_FindParentRecordsColumn, relation.ChildColumn, relation.ChildTable, relation.ParentTable);

                // A relation column that the incoming table lacks means the metadata and the data
                // disagree, and the exception stops the apply.
                if (!dataRow.Table.Columns.Contains(relation.ChildColumn))
                    throw new Exception(string.Format(Resource.SyncRecordStrategy_NotMatchMetadataSynchronizedTable, dataRow.Table.TableName, relation.ChildColumn));

                //There is a reference to the parent
                if (!(dataRow[relation.ChildColumn] is DBNull))
                {
                    //Get the id of the parent changes
                    int valueId = (int)dataRow[relation.ChildColumn];

                    //Select the necessary additional data in the patch changes
                    ChangeTableRowBatch foreignKeyRows = GetForeignKeyRows(patch.ForeignKeyRows, relation.ParentTable);

                    // The parent table is searched at any depth of the nested batches; not finding
                    // it is treated as a metadata mismatch.
                    if (foreignKeyRows == null)
                        throw new Exception(string.Format(Resource.SyncRecordStrategy_NotMatchMetadataSynchronizedTableWhenSearchingParentRecord, relation.ParentTable));

                    if (!foreignKeyRows.Changes.Columns.Contains(relation.ParentColumn))
                        throw new Exception(string.Format(Resource.SyncRecordStrategy_NotMatchMetadataParentTableBeingParsedColumn, relation.ParentTable, relation.ParentColumn));

                    //Select the parent record among the changes
                    DataRow[] parentChangeRow = foreignKeyRows.Changes.Select($"{relation.ParentColumn} = {valueId}");

                    // The referenced parent must travel in the batch, because its GUID is the only
                    // key shared between the databases.
                    if (parentChangeRow == null || !parentChangeRow.Any())
                        throw new Exception(string.Format(Resource.SyncRecordStrategy_NoEntryWasFoundParentTable, relation.ParentTable, relation.ParentColumn, valueId));

                    // If several rows carry the same parent ID, the first one is used.
                    DataRow dataRowParent = parentChangeRow.First();

                    //Check the presence of parents record in the database, if missing - the recursive call to save the parent record
                    string guidParent = dataRowParent["GUID"].ToString().Trim();

                    // Example: the child holds parent ID 5 from the source, and the parent's GUID
                    // already exists here with ID 12, so the column becomes 12.
                    if (IsExistRecordInDatabase(relation.ParentTable, "GUID", guidParent))
                    {
                        _logger.Debug(Resource.SyncRecordStrategy_ParentRecordExists, guidParent);
                        dataRow[relation.ChildColumn] = FindIdByGuid(relation.ParentTable, "GUID", guidParent);
                        // This relation is resolved, so the loop goes on to the next relation.
                        continue;
                    }

                    _logger.Debug(Resource.SyncRecordStrategy_ThereNoRecordInTable, relation.ParentTable, guidParent);

                    // The whole parent table from the batch, with its own ForeignKeyRows, is
                    // applied through the inherited ApplyChanges, so the parents of the parent can
                    // be resolved the same way first.
                    ChangeTableRowBatch changeBatch = new ChangeTableRowBatch(foreignKeyRows.Changes, foreignKeyRows.ForeignKeyRows);
                    ApplyChanges(changeBatch);

                    // The new value is the applied parent's ID in this database, found by its
                    // GUID.
                    dataRow[relation.ChildColumn] = FindIdByGuid(relation.ParentTable, "GUID", guidParent);

                    // Logs the remapped foreign key together with the child's GUID for tracing.
                    _logger.Debug(Resource.SyncRecordStrategy_UpdateValue, relation.ChildTable, dataRow["GUID"], relation.ChildColumn, dataRow[relation.ChildColumn]);
                }
            }
        }

        /// <summary>
        /// Runs on the shared transaction, so rows inserted earlier in the same session are found;
        /// ExecuteScalar returns null when no row matches.
        /// </summary>
        protected override bool IsExistRecordInDatabase(SyncSchemaTable table, DataRow row)
        {
            // Single quotes in the GUID are doubled so the value stays inside the SQL literal.
            string commandSelect = $"select 1 from {table.Name} where lower(GUID) = lower('{EscapeLiteral(row["GUID"].ToString().Trim())}')";

            using (IDbCommand command = _provider.CreateCommand(commandSelect, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandSelect);

                var rowId = command.ExecuteScalar();
                return (rowId != null);
            }
        }

        protected override string UpdateCommand(SyncSchemaTable table, DataRow row)
        {
            StringBuilder commandUpdate = new StringBuilder();
            commandUpdate.AppendFormat("UPDATE {0} SET ", table.Name);

            int countAddedColumn = 0;
            foreach (SyncSchemaColumn column in table.SyncSchemaColumnCollection)
            {
                if (column.Name.ToUpper() == "ID")
                    continue;

                // The separator goes before every column except the first, so no trailing comma is
                // left.
                if (countAddedColumn > 0)
                    commandUpdate.Append(", ");

                // The column name is double-quoted as an identifier and also used as the parameter
                // name that ColumnMappingValues binds.
                commandUpdate.AppendFormat("\"{0}\" = @{0}", column.Name);
                countAddedColumn++;
            }

            commandUpdate.AppendFormat(" where lower(GUID) = lower('{0}')", EscapeLiteral(row["GUID"].ToString().Trim()));

            return commandUpdate.ToString();
        }

        /// <summary>
        /// Adds a parameter for every schema column, so the row must contain each of them, or the
        /// DataRow indexer throws.
        /// </summary>
        protected override void ColumnMappingValues(SyncSchemaTable table, DataRow row, IDbCommand command)
        {
            foreach (SyncSchemaColumn column in table.SyncSchemaColumnCollection)
            {
                object value = row[column.Name];

                //Create a pair of key value
                if (column.Name.ToUpper() == "ID")
                    value = null;

                // The ID value is sent as null, so the source ID is never copied across.
                _logger.Debug(Resource.SyncDatabaseProvider_CommandParameter, column.Name, value);

                command.Parameters.Add(_provider.CreateParameter(column.Name, value));
            }
        }

        #region Private methods

        /// <summary>
        /// For each row and each of its non-null parent relations, turns the parent ID into a GUID,
        /// fetches that parent's changes and recursively attaches the parent's own parents. Entries
        /// are added per row and per relation, so three rows that point to the same parent give
        /// three entries.
        /// </summary>
        private IEnumerable<ChangeTableRowBatch> GetForeignKeyRows(DataTable dataTable)
        {
            List<ChangeTableRowBatch> foreignKeyRows = new List<ChangeTableRowBatch>();

            IEnumerable<SyncSchemeDataRelation> relations = _provider.GetParentSyncSchemeDataRelation(dataTable.TableName);

            // An empty list, not null, is returned, so callers can enumerate the result without a
            // check.
            if (relations == null || !relations.Any())
                return foreignKeyRows;

            foreach (object obj in dataTable.Rows)
            {
                DataRow row = (DataRow)obj;

                foreach (SyncSchemeDataRelation relation in relations)
                {
                    if (row[relation.ChildColumn] is DBNull)
                        continue;

                    // The foreign key column is cast to int, so this path expects integer keys.
                    int idParent = (int)row[relation.ChildColumn];

                    string guidParent = FindGuidById(relation.ParentTable, relation.ParentColumn, idParent);

                    ChangeTableRowBatch parentRows = GetChanges(relation.ParentTable, guidParent);

                    // A referenced parent that has no changes to send aborts batch creation,
                    // because the receiver could not resolve the key.
                    if (parentRows.Changes.Rows.Count == 0)
                        throw new Exception(string.Format(Resource.SyncRecordStrategy_ThereNoRecordForTable, relation.ParentTable, relation.ParentColumn, idParent));

                    ChangeTableRowBatch foreignKeyRow = new ChangeTableRowBatch(parentRows.Changes, GetForeignKeyRows(parentRows.Changes));
                    foreignKeyRows.Add(foreignKeyRow);
                }
            }
            return foreignKeyRows;
        }

        /// <summary>
        /// Reads the parent row through a new connection of its own, outside _transaction, and
        /// returns Guid.Empty as a string when the result has no GUID column or no rows.
        /// </summary>
        private string FindGuidById(string tableName, string column, int id)
        {
            SyncSchemaTable table = _syncSchema.SyncSchemaTableCollection[tableName];

            string commandSelect = SelectCommand(table, column, id);

            using (IDbConnection connection = _provider.CreateConnection())
            {
                connection.Open();

                using (IDbCommand command = _provider.CreateCommand(commandSelect, connection, null))
                {
                    IDbDataAdapter adapter = _provider.CreateDbDataAdapter(command);

                    DataSet dataSet = new DataSet();

                    adapter.Fill(dataSet);
                    // The first result table is renamed so that it can be read back by the table
                    // name.
                    dataSet.Tables[0].TableName = tableName;

                    DataTable dataTable = dataSet.Tables[tableName];

                    return !dataTable.Columns.Contains("GUID") ? Guid.Empty.ToString() : (dataTable.Rows.Count <= 0 ? Guid.Empty.ToString() : dataTable.Rows[0]["GUID"].ToString().Trim());
                }
            }
        }

        /// <summary>
        /// Returns the local ID for a GUID on the shared transaction, or 0 when ExecuteScalar finds
        /// no row.
        /// </summary>
        private int FindIdByGuid(string tableName, string column, string guid)
        {
            string commandSelect = $"select ID from {tableName} where lower({column}) = lower('{EscapeLiteral(guid)}')";

            using (IDbCommand command = _provider.CreateCommand(commandSelect, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandSelect);

                var rowId = command.ExecuteScalar();

                return rowId != null ? (int)rowId : 0;
            }
        }

        /// <summary>
        /// Depth-first search through the nested batches for the first one whose table name
        /// matches, ignoring case; returns null when none matches.
        /// </summary>
        private ChangeTableRowBatch GetForeignKeyRows(IEnumerable<ChangeTableRowBatch> foreignKeyRows, string tableName)
        {
            if (foreignKeyRows == null)
                return null;

            foreach (ChangeTableRowBatch rows in foreignKeyRows)
            {
                if (rows.Changes.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase))
                    return rows;

                if (rows.ForeignKeyRows == null)
                    continue;

                ChangeTableRowBatch foreignKeyrows = GetForeignKeyRows(rows.ForeignKeyRows, tableName);

                if (foreignKeyrows != null)
                    return foreignKeyrows;
            }

            return null;
        }

        /// <summary>
        /// Selects every schema column of the table, filtering on columnId, where the ID is written
        /// as a quoted literal inside lower(...).
        /// </summary>
        private string SelectCommand(SyncSchemaTable table, string columnId, int id)
        {
            StringBuilder commandSelect = new StringBuilder();
            commandSelect.Append("select ");
            int countAddedColumn = 0;

            foreach (SyncSchemaColumn column in table.SyncSchemaColumnCollection)
            {
                if (countAddedColumn > 0)
                    commandSelect.Append(", ");

                commandSelect.AppendFormat("{0}", column.Name);
                countAddedColumn++;
            }

            commandSelect.AppendFormat(" from {0}", table.Name);
            commandSelect.AppendFormat(" where lower({0}) = lower('{1}')", columnId, id);

            return commandSelect.ToString();
        }

        /// <summary>
        /// Checks by an arbitrary table, column and GUID on the shared transaction, as
        /// SaveParentRecords needs for parent tables.
        /// </summary>
        private bool IsExistRecordInDatabase(string tableName, string columnGuid, string guid)
        {
            string commandSelect = $"select 1 from {tableName} where lower({columnGuid}) = lower('{EscapeLiteral(guid)}')";


            using (IDbCommand command = _provider.CreateCommand(commandSelect, _connection, _transaction))
            {
                _logger.Debug(Resource.SyncDatabaseProvider_Command, commandSelect);
                var rowId = command.ExecuteScalar();
                return (rowId != null);
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal; null is returned
        /// unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
