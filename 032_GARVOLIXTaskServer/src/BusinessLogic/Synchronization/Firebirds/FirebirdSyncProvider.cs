/*
 * Adapts the generic database synchronization provider to Firebird: it builds Firebird
 * connections, commands, parameters and adapters, and reads primary keys and foreign-key relations
 * from the RDB$ system tables. GetChanges wraps the base batches in Firebird batch types. For
 * tables with a single primary-key column it also attaches the source generator's current value.
 * ApplyChanges applies a batch through the base and then sets the destination generator to that
 * value on the base's connection and transaction. Schema and generator reads each open their own
 * short-lived connection from the stored string; the generator write uses the base's shared
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Helpers;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncSchemes;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.SyncSchemes;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Firebirds
{
    public class FirebirdSyncProvider : SyncDatabaseProvider
    {
        /// <summary>
        /// Kept so CreateConnection can open new, independent connections; the base holds its own
        /// FbConnection built from the same string.
        /// </summary>
        private readonly string _connectionString;

        public FirebirdSyncProvider(string connectionString, FirebirdSyncSchema syncSchema, ISyncLogger logger)
            : base(new FbConnection(connectionString), syncSchema, logger)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(connectionString, "connectionString is null");
            _connectionString = connectionString;
        }

        public override IDbConnection CreateConnection()
        {
            return new FbConnection(_connectionString);
        }

        /// <summary>
        /// A connection or transaction that isn't a Firebird object becomes null through the as
        /// casts and is passed on that way; a null transaction leaves the command without one.
        /// </summary>
        public override IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction = null)
        {
            var fbConnection = connection as FbConnection;
            var fbTransaction = transaction as FbTransaction;

            return new FbCommand(commandText, fbConnection, fbTransaction);
        }

        public override IDataParameter CreateParameter(string parameterName, object value)
        {
            return new FbParameter(parameterName, value);
        }

        public override IDbDataAdapter CreateDbDataAdapter(IDbCommand command)
        {
            var fbCommand = command as FbCommand;

            return new FbDataAdapter(fbCommand);
        }

        /// <summary>
        /// Returns one entry per segment of the table's primary-key index, so a composite key
        /// yields several columns. Firebird stores names in fixed-width CHAR columns padded with
        /// blanks, and Replace removes every space, not only the padding; for example, ID followed
        /// by padding blanks becomes ID. The given table name must match the spelling and case
        /// stored in the system tables.
        /// </summary>
        public override List<string> SelectPrimaryColumnsByTables(string table)
        {
            var columns = new List<string>();
            var sqlSelectPrimaryKeys = @"
select
    s.rdb$field_name
from
    rdb$indices i
left join rdb$index_segments s on i.rdb$index_name = s.rdb$index_name
left join rdb$relation_constraints rc on rc.rdb$index_name = i.rdb$index_name
where
    rc.rdb$constraint_type = 'PRIMARY KEY'
    AND i.RDB$RELATION_NAME = @table";

            using (var selectConnection = CreateConnection())
            {
                selectConnection.Open();

                using (var selectAllPrimaryKeys = CreateCommand(sqlSelectPrimaryKeys, selectConnection))
                {
                    selectAllPrimaryKeys.Parameters.Add(CreateParameter("@table", table));
                    IDataReader dataReader = selectAllPrimaryKeys.ExecuteReader();
                    while (dataReader.Read())
                    {
                        columns.Add(dataReader.GetString(0).Replace(" ", string.Empty));
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Finds foreign keys in other tables that reference this table: each referencing index's
        /// RDB$FOREIGN_KEY names the referenced index. Segments are paired by RDB$FIELD_POSITION,
        /// so each column of a composite key maps to its counterpart. ChildTable is the referencing
        /// table, ParentTable is the given table, and one relation is returned per column pair.
        /// </summary>
        public override IEnumerable<SyncSchemeDataRelation> GetChildSyncSchemeDataRelation(string table)
        {
            var list = new List<SyncSchemeDataRelation>();
            var sqlSelectRelations = @"
SELECT
    source_index.RDB$INDEX_NAME,
    source_index.RDB$RELATION_NAME,
    source_segments.RDB$FIELD_NAME,
    target_index.RDB$RELATION_NAME,
    target_segments.RDB$FIELD_NAME
FROM RDB$INDICES source_index
    JOIN RDB$INDICES target_index ON source_index.RDB$FOREIGN_KEY=target_index.RDB$INDEX_NAME
    JOIN RDB$INDEX_SEGMENTS source_segments ON source_index.RDB$INDEX_NAME=source_segments.RDB$iNDEX_NAME
    JOIN RDB$INDEX_SEGMENTS target_segments ON target_index.RDB$INDEX_NAME=target_segments.RDB$iNDEX_NAME
        AND source_segments.RDB$FIELD_POSITION=target_segments.RDB$FIELD_POSITION
WHERE
    target_index.RDB$RELATION_NAME = @table";

            using (var selectConnection = CreateConnection())
            {
                selectConnection.Open();

                using (var selectAllPrimaryKeys = CreateCommand(sqlSelectRelations, selectConnection))
                {
                    selectAllPrimaryKeys.Parameters.Add(CreateParameter("@table", table));
                    IDataReader dataReader = selectAllPrimaryKeys.ExecuteReader();
                    while (dataReader.Read())
                    {
                        var column = new SyncSchemeDataRelation
                                         {
                                             KeyName = dataReader.GetString(0).Replace(" ", string.Empty),
                                             ChildTable = dataReader.GetString(1).Replace(" ", string.Empty),
                                             ChildColumn = dataReader.GetString(2).Replace(" ", string.Empty),
                                             ParentTable = dataReader.GetString(3).Replace(" ", string.Empty),
                                             ParentColumn = dataReader.GetString(4).Replace(" ", string.Empty)
                                         };
                        list.Add(column);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Finds the foreign keys declared on this table, going through RDB$REF_CONSTRAINTS to the
        /// unique or primary constraint each one points at. The result has the same shape as the
        /// child lookup, with the given table as ChildTable and the referenced table as
        /// ParentTable; a composite key gives one relation per position.
        /// </summary>
        public override IEnumerable<SyncSchemeDataRelation> GetParentSyncSchemeDataRelation(string table)
        {
            var list = new List<SyncSchemeDataRelation>();
            var sqlSelectRelations = @"
SELECT
    detail_relation_constraints.RDB$INDEX_NAME,
    detail_relation_constraints.RDB$RELATION_NAME,
    detail_index_segments.RDB$FIELD_NAME,
    master_relation_constraints.RDB$RELATION_NAME,
    master_index_segments.RDB$FIELD_NAME

FROM
    rdb$relation_constraints detail_relation_constraints
    JOIN rdb$index_segments detail_index_segments ON detail_relation_constraints.rdb$index_name = detail_index_segments.rdb$index_name 
    JOIN rdb$ref_constraints ON detail_relation_constraints.rdb$constraint_name = rdb$ref_constraints.rdb$constraint_name -- Master indeksas
    JOIN rdb$relation_constraints master_relation_constraints ON rdb$ref_constraints.rdb$const_name_uq = master_relation_constraints.rdb$constraint_name
    JOIN rdb$index_segments master_index_segments ON master_relation_constraints.rdb$index_name = master_index_segments.rdb$index_name 
        AND master_index_segments.rdb$field_position = detail_index_segments.rdb$field_position

WHERE
    detail_relation_constraints.rdb$constraint_type = 'FOREIGN KEY'
    AND detail_relation_constraints.rdb$relation_name = @table";

            using (var selectConnection = CreateConnection())
            {
                selectConnection.Open();

                using (var selectAllPrimaryKeys = CreateCommand(sqlSelectRelations, selectConnection))
                {
                    selectAllPrimaryKeys.Parameters.Add(CreateParameter("@table", table));
                    IDataReader dataReader = selectAllPrimaryKeys.ExecuteReader();
                    while (dataReader.Read())
                    {
                        var column = new SyncSchemeDataRelation
                        {
                            KeyName = dataReader.GetString(0).Replace(" ", string.Empty),
                            ChildTable = dataReader.GetString(1).Replace(" ", string.Empty),
                            ChildColumn = dataReader.GetString(2).Replace(" ", string.Empty),
                            ParentTable = dataReader.GetString(3).Replace(" ", string.Empty),
                            ParentColumn = dataReader.GetString(4).Replace(" ", string.Empty)
                        };
                        list.Add(column);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Wraps the base change batch in a Firebird type. A table with exactly one primary-key
        /// column must have a FirebirdSyncSchemaTable, and its generator's current value is read on
        /// a separate connection; for other tables the value stays 0. Example: one key column with
        /// the generator at 57 yields a FirebirdChangeDataTableBatch carrying 57.
        /// </summary>
        public override ChangeBatch GetChanges(string tableName, Guid? objectGuid = null)
        {
            ChangeBatch changeBatch = base.GetChanges(tableName, objectGuid);
            var syncSchemaTable = _syncSchema.SyncSchemaTableCollection[tableName];
            long generatorValue = 0;

            if (syncSchemaTable.PrimaryColumn.Count == 1)
            {
                FirebirdSyncSchemaTable firebirdSchemaTable = (syncSchemaTable as FirebirdSyncSchemaTable);
                if (firebirdSchemaTable == null)
                    throw new Exception(
                        String.Format(Resource.FirebirdSyncProvider_MustCreateTable, tableName));

                generatorValue = GetGeneratorValue(firebirdSchemaTable.GeneratorName);
                _logger.Debug(Resource.FirebirdSyncProvider_ForGenerator, firebirdSchemaTable.GeneratorName,
                              generatorValue);
            }

            // 1 type
            var clb = changeBatch as ChangeTableBatch;
            if (clb != null)
            {
                return new FirebirdChangeDataTableBatch(clb.Changes, generatorValue);
            }

            // 2 type
            var ctb = changeBatch as ChangeTableRowBatch;
            if (ctb != null)
            {
                // Row batches carry no generator value, although the read above is still done for
                // single-key tables; their foreign-key tree is converted level by level.
                return new FirebirdChangeTableRowBatch(ctb.Changes, GetForeignKeys(ctb.ForeignKeyRows));
            }

            // Any other batch type is rejected.
            throw new NotImplementedException();
        }

        /// <summary>
        /// The base applies the changes first. Then, for a single-key table whose batch is a
        /// FirebirdChangeDataTableBatch, the destination generator is set to the carried value
        /// through the base's _connection and _transaction. Example: a carried 57 sets the
        /// generator to 57, and the next increment by one there returns 58. Row batches leave the
        /// generator untouched.
        /// </summary>
        public override ApplyChangesStatistics ApplyChanges(ChangeBatch changeBatch)
        {
            ApplyChangesStatistics result = base.ApplyChanges(changeBatch);
            var syncSchemaTable = _syncSchema.SyncSchemaTableCollection[changeBatch.TableName];
            if (syncSchemaTable.PrimaryColumn.Count == 1)
            {
                FirebirdSyncSchemaTable firebirdSchemaTable = (syncSchemaTable as FirebirdSyncSchemaTable);
                if (firebirdSchemaTable == null)
                    throw new Exception(
                        String.Format(Resource.FirebirdSyncProvider_NeedCreateTable, changeBatch.TableName));

                var dataTableBatch = changeBatch as FirebirdChangeDataTableBatch;
                if (dataTableBatch != null)
                {
                    _logger.Debug(Resource.FirebirdSyncProvider_SetUpForGenerator,
                        firebirdSchemaTable.GeneratorName,
                        dataTableBatch.GeneratorValue);

                    SetGeneratorValue(firebirdSchemaTable.GeneratorName, dataTableBatch.GeneratorValue);
                }
            }

            return result;
        }

        /// <summary>
        /// Recursively copies a foreign-key tree into Firebird row batches; a null list at any
        /// level becomes an empty list. ToList builds each level at once rather than on later
        /// enumeration.
        /// </summary>
        private IEnumerable<FirebirdChangeTableRowBatch> GetForeignKeys(IEnumerable<ChangeTableRowBatch> fkRows)
        {
            if (fkRows == null)
                return new List<FirebirdChangeTableRowBatch>();

            return fkRows
                .Select(fk => new FirebirdChangeTableRowBatch(fk.Changes, GetForeignKeys(fk.ForeignKeyRows)))
                .ToList();
        }

        private long GetGeneratorValue(string generatorName)
        {
            try
            {
                // gen_id with an increment of 0 returns the current value without changing it; the
                // generator name is written into the SQL text because gen_id takes an identifier,
                // not a parameter.
                string sql = String.Format("select gen_id({0}, 0) from rdb$database", generatorName);
                using (var selectConnection = CreateConnection())
                {
                    selectConnection.Open();

                    using (var selectCommand = CreateCommand(sql, selectConnection))
                    {
                        object result = selectCommand.ExecuteScalar();
                        // The scalar is converted through its string form, so whatever integer
                        // type the provider returns parses to long.
                        return long.Parse(result.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(Resource.FirebirdSyncProvider_NoGeneratorWithNameWasFound, generatorName);
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);

                // After logging, the original exception reaches the GetChanges caller with its
                // stack intact.
                throw;
            }
        }

        private void SetGeneratorValue(string generatorName, long generatorValue)
        {
            try
            {
                // SET GENERATOR replaces the generator's current value; both name and value are
                // written into the SQL text.
                string sql = String.Format("SET GENERATOR {0} TO {1}", generatorName, generatorValue);

                // Uses the base's shared connection and open transaction rather than a fresh
                // connection.
                using (var selectCommand = CreateCommand(sql, _connection, _transaction))
                {
                    selectCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(Resource.FirebirdSyncProvider_NoGeneratorWithNameWasFound, generatorName);
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);

                // On failure the base's open transaction is rolled back and the provider disposed
                // before rethrowing, so the caller is left holding a disposed provider.
                _transaction.Rollback();
                base.Dispose();

                throw;
            }
        }
    }
}
