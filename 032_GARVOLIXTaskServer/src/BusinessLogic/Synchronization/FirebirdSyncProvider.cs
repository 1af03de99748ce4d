/*
 * Adapts the generic database sync provider to Firebird. It creates Firebird connections,
 * commands, parameters and adapters, and it reads primary key columns and foreign key relations
 * from the system tables. GetChanges wraps the base batch in a FirebirdChangeBatch holding the
 * current generator value of a single-key table. ApplyChanges lets the base class apply the rows,
 * then sets that generator on the target, so new ids there continue from the source value. Tables
 * with composite keys carry zero and their generator is never touched.
 */
using System.Collections.Generic;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Extension;
using GARVOLIX.Synchronization.Helpers;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.SyncSchemes;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class FirebirdSyncProvider : SyncDatabaseProvider
    {
        /// <summary>
        /// The base class gets its own connection built here, and the string is also kept so
        /// CreateConnection can open separate connections for metadata and generator reads.
        /// </summary>
        public FirebirdSyncProvider(string connectionString, FirebirdSyncSchema syncSchema, ILogger logger)
            : base(new FbConnection(connectionString), syncSchema, logger)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(connectionString, "connectionString is null");
            _connectionString = connectionString;
        }
        
        public override IDbConnection CreateConnection()
        {
            return new FbConnection(_connectionString);
        }
        
        public override IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction = null)
        {
             // The as casts yield null for non-Firebird objects instead of throwing an invalid
             // cast exception.
             var firebirdConnection = connection as FbConnection;
             var firebirdTransaction = transaction as FbTransaction;
             return new FbCommand(commandText, firebirdConnection, firebirdTransaction);
        }

        public override IDataParameter CreateParameter(string parameterName, object value)
        {
             return new FbParameter(parameterName,value);
        }

        public override IDbDataAdapter CreateDbDataAdapter(IDbCommand command)
        {
            var firebirdCommand = command as FbCommand;
            return new FbDataAdapter(firebirdCommand);
        }

        /// <summary>
        /// Returns the primary key column names of one table; a table with no primary key, or an
        /// unknown name, gives an empty list.
        /// </summary>
        public override List<string> SelectPrimaryColumnsByTables(string table)
        {
            var outColumns = new List<string>();

            string commandText = @"
select
    s.rdb$field_name
from
    rdb$indices i
left join rdb$index_segments s on i.rdb$index_name = s.rdb$index_name
left join rdb$relation_constraints rc on rc.rdb$index_name = i.rdb$index_name
where
    rc.rdb$constraint_type = 'PRIMARY KEY'
    AND i.RDB$RELATION_NAME = @tableName";

            using (var connection = CreateConnection())
            {
                connection.Open();
                using (var command = CreateCommand(commandText, connection))
                {
                    command.Parameters.Add(CreateParameter("@tableName", table));
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // Firebird system table names are space-padded CHAR values, so spaces are
                        // stripped; Replace removes every space, not only the trailing padding.
                        outColumns.Add(reader.GetString(0).Replace(" ", string.Empty));
                    }
                }
            }

            return outColumns;
        }

        //Основываемся на ключ таблицы предок
        public override IEnumerable<SyncSchemeDataRelation> GetChildSyncSchemeDataRelation(string table)
        {
            var outs = new List<SyncSchemeDataRelation>();
            
            var commandText = @"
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
WHERE
    target_index.RDB$RELATION_NAME = @tableName";

            using (var connection = CreateConnection())
            {
                connection.Open();
                using (var command = CreateCommand(commandText, connection))
                {
                    command.Parameters.Add(CreateParameter("@tableName", table));
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        var syncSchemeDataRelation = new SyncSchemeDataRelation
                                                         {
                                                             KeyName = reader.GetString(0).Replace(" ", string.Empty),
                                                             ChildTable = reader.GetString(1).Replace(" ", string.Empty),
                                                             ChildColumn = reader.GetString(2).Replace(" ", string.Empty),
                                                             ParentTable = reader.GetString(3).Replace(" ", string.Empty),
                                                             ParentColumn = reader.GetString(4).Replace(" ", string.Empty)
                                                         };

                        outs.Add(syncSchemeDataRelation);
                    }
                }
            }

            return outs;
        }

        public override ChangeBatch GetChanges(string tableName)
        {
            var  changeBatch = base.GetChanges(tableName);
            // The table must already be registered in the schema, or this lookup fails.
            var syncSchemaTable = _syncSchema.SyncSchemaTableCollection[tableName];

            // Stays zero for composite-key tables; ApplyChanges also sets the generator only when
            // the key has one column.
            long generatorValue = 0;
            if (syncSchemaTable.PrimaryColumn.Count == 1)
            {
                var firebirdSyncSchemaTable = syncSchemaTable as FirebirdSyncSchemaTable;
                if (firebirdSyncSchemaTable == null)
                {
                    // A single-key table must be a FirebirdSyncSchemaTable, because the generator
                    // name is read from that subclass.
                    throw new System.Exception(string.Format("Необходимо создать таблицу типа FirebirdSyncSchemaTable для таблицы: {0}",tableName));
                }
                generatorValue = GetGeneratorValue(firebirdSyncSchemaTable.GeneratorName);
                _logger.Debug("Для генератора {0} текущее значение: {1}", firebirdSyncSchemaTable.GeneratorName,generatorValue);
            }

            return new FirebirdChangeBatch(changeBatch.Changes, generatorValue);
        }

        public override ApplyChangesStatistics ApplyChanges(ChangeBatch changeBatch)
        {
            // Rows are applied first; the type check and the generator update happen only
            // afterwards.
            var applyChangesStatistics = base.ApplyChanges(changeBatch);

            // A plain ChangeBatch has already had its rows applied by the base class when this
            // throws.
            var firebirdChangeBatch = changeBatch as FirebirdChangeBatch;
            if (firebirdChangeBatch == null)
            {
                throw new System.Exception(string.Format("Нужно создать пакета изменений типа FirebirdChangeBatch для таблицы: {0}", changeBatch.Changes.TableName));
            }

            var syncSchemaTable = _syncSchema.SyncSchemaTableCollection[changeBatch.Changes.TableName];

            if (syncSchemaTable.PrimaryColumn.Count == 1)
            {
                var firebirdSyncSchemaTable = syncSchemaTable as FirebirdSyncSchemaTable;
                if (firebirdSyncSchemaTable == null)
                {
                    throw new System.Exception(string.Format("Нужно создать таблицу типа FirebirdSyncSchemaTable для таблицы: {0}", changeBatch.Changes.TableName));
                }

                _logger.Debug("Устанавливаем для генератора {0} текущее значение: {1}", firebirdSyncSchemaTable.GeneratorName, firebirdChangeBatch.GeneratorValue);

                SetGeneratorValue(firebirdSyncSchemaTable.GeneratorName, firebirdChangeBatch.GeneratorValue);
            }

            return applyChangesStatistics;
            
        }

        /// <summary>
        /// gen_id with step 0 reads the current value without advancing it. The name is formatted
        /// into the SQL text because identifiers cannot be bound as parameters.
        /// </summary>
        private long GetGeneratorValue(string generatorName)
        {
            try
            {
                var commandText = string.Format("select gen_id({0}, 0) from rdb$database",generatorName);
                using (var connection = CreateConnection())
                {
                    connection.Open();
                    using (var command = CreateCommand(commandText, connection))
                    {
                        var reader = command.ExecuteScalar();
                        // The scalar is parsed through its string form; a null result fails here
                        // and goes to the catch block below.
                        return long.Parse(reader.ToString());
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Every failure, whatever its cause, is logged with the same generator-not-found
                // message, then rethrown.
                _logger.Error("Не найден генератор с наименованием: {0}",generatorName);
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
                throw;
            }
        }

        private void SetGeneratorValue(string generatorName, long generatorValue)
        {
            try
            {
                // SET GENERATOR makes the next gen_id(name, 1) return the value plus one; for
                // example, 42 gives 43 for the next inserted key.
                var commandText = string.Format("SET GENERATOR {0} TO {1}", generatorName, generatorValue);
                // Runs on the base class's _connection and _transaction, not on a fresh connection
                // like GetGeneratorValue.
                using (var command = CreateCommand(commandText, _connection, _transaction))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error("Не найден генератор с наименованием: {0}", generatorName);
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
                // A failure rolls back the transaction, including the rows just applied by the
                // base class, and calls Dispose on this provider before rethrowing.
                _transaction.Rollback();
                Dispose();
                throw;
            }
        }

        readonly string _connectionString;
        
    }
}
