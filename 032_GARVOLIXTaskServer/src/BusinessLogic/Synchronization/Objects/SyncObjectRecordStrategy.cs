using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.Repository;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncStrategy;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Firebirds;
using static GARVOLIX.TaskServer.Core.Resource;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Objects
{
    /// <summary>
    /// Synchronization strategy for object tables.
    /// </summary>
    internal class SyncObjectRecordStrategy : SyncBaseStrategy<ChangeObjectRecordBatch>
    {
        private readonly SyncDatabaseProvider _databaseProvider;
        private readonly ISyncLogger _logger;

        /// <summary>
        /// Sync state ctor.
        /// </summary>
        /// <param name="databaseProvider">The provider database ctor.</param>
        /// <param name="logger">Logger for saving messages syncronization.</param>
        public SyncObjectRecordStrategy(SyncDatabaseProvider databaseProvider, ISyncLogger logger)
        {
            _databaseProvider = databaseProvider;
            _logger = logger;
        }

        /// <summary>
        /// Metod for get changes to the record.
        /// </summary>
        /// <param name="tableName">The name of the table to find.</param>
        /// <param name="objectId">GUID rows.</param>
        public override ChangeObjectRecordBatch GetChanges(string tableName, string objectId = null)
        {
            // The record is read in the session ObjectSyncProvider.BeginSession opened on the provider (another
            // one begun here left that one's connection and transaction open for good). The finally block ends
            // it with isRollback false even when parsing or reading fails.
            try
            {
                var objGuid = Guid.Parse(objectId);
                // The provider's table batch is used only for its foreign-key rows; the record
                // itself is read again through business logic or a repository.
                var foreignKeyBatchSeession =  _databaseProvider.GetChanges(tableName, objGuid) as FirebirdChangeTableRowBatch;

                var record = GetRecordFromDatabase(tableName, objGuid);
                var changes = new List<IMarshalObject>() {record};
                
                // Parents are gathered recursively, so each entry holds the parent record and,
                // nested inside it, that parent's own parents.
                var foreignKeyBatch = GetForeignKeyRows(foreignKeyBatchSeession.ForeignKeyRows);

                return new ChangeObjectRecordBatch(tableName, objGuid, changes, foreignKeyBatch);
            }
            finally
            {
                _databaseProvider.EndSession(false);
            }  
        }

        /// <summary>
        ///  Metod for working with incoming changes. If the batch carries no changes,
        ///  then delete records.
        ///  If the database table exists record, program executes modify, otherwise newly created.
        /// </summary>
        /// <param name="changeBatch">Description of received changes.</param>
        public override ApplyChangesStatistics ApplyChanges(ChangeObjectRecordBatch changeBatch)
        {
            var statistics = new ApplyChangesStatistics();
            // Null changes, an empty list or a list with only null entries all mean the object was
            // removed on the source side.
            var isRemoveChanges = changeBatch.Changes == null || changeBatch.Changes.Count == 0 || changeBatch.Changes.All(r => r == null);
            if (isRemoveChanges)
            {
                _logger.Debug(SyncObjectRecordStrategy_DeleteRecordTable, changeBatch.TableName, changeBatch.ObjectId);
                // A null record tells SaveRecord to delete the stored row with this GUID; if no
                // such row exists, nothing is counted.
                SaveRecord(statistics, null, changeBatch.TableName, changeBatch.ObjectId);
                return statistics;
            }

            foreach (var change in changeBatch.Changes)
            {
                // Parents are saved before the record so that its foreign keys point at existing
                // rows.
                SaveParentRecords(statistics, changeBatch.ForeignKeyRows);
                // The record's own Guid is used as the key, not changeBatch.ObjectId.
                SaveRecord(statistics, change, changeBatch.TableName, change.Guid);
            }
            return statistics;
        }

        /// <summary>
        /// Method for obtaining the batch related rows tables related to child the updated record.
        /// If found relevant record.
        /// This is a recursive method.
        /// </summary>
        /// <param name="foreignKeyRows">Data on foreign keys.</param>
        private IEnumerable<ChangeObjectRecordBatch> GetForeignKeyRows(IEnumerable<ChangeTableRowBatch> foreignKeyRows)
        {
            // A null input gives an empty list, never null, so callers can enumerate the result
            // directly.
            if (foreignKeyRows == null)
            {
                return new List<ChangeObjectRecordBatch>();
            }

            var result = new List<ChangeObjectRecordBatch>();
            foreach (var tableRow in foreignKeyRows)
            {
                // Dictionary tables are skipped, and so are rows whose GUID cannot be read,
                // because their records are not carried in the batch.
                if (tableRow.Changes == null || IsDictionary(tableRow.TableName) || !TryParseObjectGuid(tableRow, out Guid objGuid))
                {
                    continue;
                }

                // A row that parses to the empty GUID stops the whole export with an exception
                // instead of being skipped.
                if (objGuid == Guid.Empty)
                {
                    throw new BusinessLogicException(string.Format(SyncObjectRecordStrategy_InSynchronizationPackage, tableRow.TableName, objGuid));
                }
                var record = GetRecordFromDatabase(tableRow.TableName, objGuid);
                var changes = new List<IMarshalObject>() { record };
                // Recursing into tableRow.ForeignKeyRows carries the whole parent chain; the depth
                // is set by how deep the provider nests those rows.
                var foreignKeyBatch = new ChangeObjectRecordBatch(tableRow.TableName, objGuid, changes, GetForeignKeyRows(tableRow.ForeignKeyRows));
                result.Add(foreignKeyBatch);
            }

            return result;
        }

        /// <summary>
        /// Tries to convert the row to GUID.
        /// </summary>
        private bool TryParseObjectGuid(ChangeTableRowBatch foreignKeyRow, out Guid result)
        {
            // The out value stays Guid.Empty when parsing fails.
            result = Guid.Empty;
            try
            {
                // Only the first row's "GUID" column is read. No rows, a missing column or a null
                // value all throw here and make the method return false.
                result = Guid.Parse(foreignKeyRow.Rows.First()["GUID"].ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method for obtaining a record from the specified table by GUID.
        /// </summary>
        /// <param name="tableName">The name of the table in which to retrieve the record.</param>
        /// <param name="guid">Record ID.</param>
        private IMarshalObject GetRecordFromDatabase(string tableName, Guid guid)
        {
            var typeSyncDataLogic = typeof(ISyncDataLogic);
            var impSyncDataLogic = GetBusinnesLogicImp(typeSyncDataLogic, tableName);

            // Business logic that implements ISyncDataLogic for this table takes precedence; the
            // repository is used only when none matches.
            return impSyncDataLogic == null 
                ? GetRecordFromRepository(tableName, guid) 
                : GetRecordFromBusnessImp(tableName, guid);
        }

        /// <summary>
        /// Method for obtaining a record from the specified table by GUID for realized the interface ISyncDataLogic.
        /// </summary>
        /// <param name="tableName">The name of the table in which to retrieve the record.</param>
        /// <param name="guid">Record ID.</param>
        private IMarshalObject GetRecordFromBusnessImp(string tableName, Guid guid)
        {
            _logger.Debug(SyncObjectRecordStrategy_FindBusinessLogicTable, tableName);
            var typeSyncDataLogic = typeof (ISyncDataLogic);
            var impSyncDataLogic = GetBusinnesLogicImp(typeSyncDataLogic, tableName);
            // The lookup is repeated here, so this method also works when called on its own; a
            // missing implementation throws.
            ExceptionHelper.ThrowIfArgumentIsNull(impSyncDataLogic, string.Format(BusinessLogicNotFound, tableName));
            return ExecuteGetByGuidMethod(impSyncDataLogic, typeSyncDataLogic.Name, "GetByGuid", guid);
        }

        /// <summary>
        /// Method for obtaining a record from the specified table by GUID and for creating a repository.
        /// </summary>
        /// <param name="tableName">The name of the table in which to retrieve the record.</param>
        /// <param name="guid">Record ID.</param>
        private IMarshalObject GetRecordFromRepository(string tableName, Guid guid)
        {
            _logger.Debug(SyncObjectRecordStrategy_FindRrepositoryForTable, tableName);
            var typeSyncDataLogic = typeof (RepositoryBase<,>);
            var impSyncDataLogic = GetRepositoryImp(typeSyncDataLogic, tableName);
            // Throws when no repository is found for the table.
            ExceptionHelper.ThrowIfArgumentIsNull(impSyncDataLogic, string.Format(SyncObjectRecordStrategy_SaveRepository, tableName));
            return ExecuteGetByGuidMethod(impSyncDataLogic, "GetByGuid", guid);
        }

        /// <summary>
        /// Method for preserving the parent record based foreign key.
        /// </summary>
        /// <param name="statistics">The results of the server synchronization package.</param>
        /// <param name="foreignKeyRows">Data on foreign keys.</param>
        private void SaveParentRecords(ApplyChangesStatistics statistics, IEnumerable<ChangeObjectRecordBatch> foreignKeyRows)
        {
            // Null or empty parent lists do nothing.
            if (foreignKeyRows == null || !foreignKeyRows.Any())
            {
                return;
            }

            foreach (var foreignKeyRow in foreignKeyRows)
            {
                SaveParentRecords(statistics, foreignKeyRow.ForeignKeyRows);
                foreach (var change in foreignKeyRow.Changes)
                {
                    _logger.Debug(SyncObjectRecordStrategy_FindParentRecordTable, foreignKeyRow.TableName, change.Guid);
                    var currentRecord = GetRecordFromDatabase(foreignKeyRow.TableName, change.Guid);

                    // Only missing parents are created; a parent that already exists is left
                    // unchanged, even if the incoming copy differs.
                    if (currentRecord == null)
                    {
                        _logger.Debug(SyncObjectRecordStrategy_RecordNotFound, foreignKeyRow.TableName, change.Guid);
                        SaveRecord(statistics, change, foreignKeyRow.TableName, change.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// The method of preserving a single record to the selected table.
        /// If the specified record is not in the database, creates a new, otherwise it is updated.
        /// </summary>
        /// <param name="statistics">The results of the synchronization package on the server.</param>
        /// <param name="record">Record to save, or null to delete the stored one.</param>
        /// <param name="tableName">The name of the table in which to preserve record.</param>
        /// <param name="objectId">Record guid.</param>
        private void SaveRecord(ApplyChangesStatistics statistics, IMarshalObject record, string tableName, Guid objectId)
        {
            // The same rule as in reading applies: business logic first, then repository. This
            // keeps reads and writes on the same component.
            var typeSyncDataLogic = typeof (ISyncDataLogic);
            var impSyncDataLogic = GetBusinnesLogicImp(typeSyncDataLogic, tableName);

            if (impSyncDataLogic == null)
            {
                SaveRecordRepositoryLogicImp(statistics, record, tableName, objectId);
            }
            else
            {
                SaveRecordBussinesLogicImp(statistics, record, tableName, objectId);
            }
        }

        private void SaveRecordRepositoryLogicImp(ApplyChangesStatistics statistics, IMarshalObject record, string tableName, Guid objectId)
        {
            var typeSyncDataLogic = typeof (RepositoryBase<,>);
            var impSyncDataLogic = GetRepositoryImp(typeSyncDataLogic, tableName);
            ExceptionHelper.ThrowIfArgumentIsNull(impSyncDataLogic, string.Format(SyncObjectRecordStrategy_RepositoryNotFound, tableName));
            if (record == null)
            {
                // The stored row is loaded and then deleted; the incoming record is null and
                // cannot be used.
                var deletedRecord = GetRecordFromDatabase(tableName, objectId);
                if (deletedRecord != null)
                {
                    statistics.Deleted++;
                    // The created and edited flags are cleared so that only the deleted state
                    // stays set when the record is passed to Delete.
                    deletedRecord.ResetCreated();
                    deletedRecord.ResetEdited();
                    deletedRecord.SetDeleted();
                    ExecuteSaveMethod<IMarshalObject>(impSyncDataLogic, "Delete", deletedRecord);
                }

                return;
            }

            // An existing row with the same GUID decides between Create and Update; each outcome
            // adds one to its counter.
            var savedRecord = GetRecordFromDatabase(tableName, objectId);
            if (savedRecord == null)
            {
                statistics.Inserted++;
                record.SetCreated();
                ExecuteSaveMethod<IMarshalObject>(impSyncDataLogic, "Create", record);
            }
            else
            {
                statistics.Updated++;
                record.SetEdited();
                ExecuteSaveMethod<IMarshalObject>(impSyncDataLogic, "Update", record);
            }
        }

        private void SaveRecordBussinesLogicImp(ApplyChangesStatistics statistics, IMarshalObject record, string tableName, Guid objectId)
        {
            var typeSyncDataLogic = typeof (ISyncDataLogic);
            var impSyncDataLogic = GetBusinnesLogicImp(typeSyncDataLogic, tableName);
            ExceptionHelper.ThrowIfArgumentIsNull(impSyncDataLogic, string.Format(BusinessLogicNotFound, tableName));
            if (record == null)
            {
                var deletedRecord = GetRecordFromDatabase(tableName, objectId);
                if (deletedRecord != null)
                {
                    statistics.Deleted++;
                    deletedRecord.ResetCreated();
                    deletedRecord.ResetEdited();
                    deletedRecord.SetDeleted();
                    // Business logic has a single SaveSyncRecord entry point; the deleted, created
                    // or edited flag set beforehand tells it what to do.
                    ExecuteSaveMethod<IMarshalObject>(impSyncDataLogic, typeSyncDataLogic.Name, "SaveSyncRecord", deletedRecord);
                }

                return;
            }

            var savedRecord = GetRecordFromDatabase(tableName, objectId);
            if (savedRecord == null)
            {
                statistics.Inserted++;
                record.SetCreated();
            }
            else
            {
                statistics.Updated++;
                record.SetEdited();
            }

            // Insert and update both go through this one call; only the flag set above differs.
            ExecuteSaveMethod<IMarshalObject>(impSyncDataLogic, typeSyncDataLogic.Name, "SaveSyncRecord", record);
        }
        
        /// <summary>
        /// Scans every concrete ISyncDataLogic type in this assembly and resolves each one through
        /// the container until its TableName matches. Each call can therefore create several
        /// instances. Any failure is logged and rethrown.
        /// </summary>
        private object GetBusinnesLogicImp(Type typeSyncDataLogic, string syncTableName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var types = assembly.GetTypes();
            foreach (var t in types)
            {
                try
                {
                    if (t.IsInterface || t.IsAbstract || !typeSyncDataLogic.IsAssignableFrom(t))
                    {
                        continue;
                    }

                    var obj = IoCServiceServer.Instance.Get(t);
                    var tableName = typeSyncDataLogic.GetProperty("TableName").GetValue(obj, null) as string;

                    // Table names are compared with case-sensitive ordinal equality here, unlike
                    // IsDictionary.
                    if (!string.IsNullOrEmpty(tableName) && tableName.Equals(syncTableName))
                    {
                        return obj;
                    }
                } 
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error(ex.StackTrace);
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Only an already loaded assembly named exactly "GARVOLIX.Repository" is searched; if it is
        /// not loaded, null is returned.
        /// </summary>
        private object GetRepositoryImp(Type typeSyncDataLogic, string syncTableName)
        {
            var repositoryAssembly = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assemblyItem in repositoryAssembly)
            {
                if (assemblyItem.GetName().Name != "GARVOLIX.Repository")
                {
                    continue;
                }
                
                var types = assemblyItem.GetTypes();
                foreach (var t in types)
                {
                    try
                    {
                        if (t.IsClass && !t.IsAbstract && IsSubclassOfRawGeneric(typeSyncDataLogic, t) && t.BaseType != null
                            && t.BaseType.GetGenericArguments().Any(ga => ga.Name.Equals(syncTableName)))
                        {
                            return IoCServiceServer.Instance.Get(t);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                        throw;
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///  Searches for the required abstract class from the specified class.
        /// </summary>
        /// <param name="generic">Base type.</param>
        /// <param name="toCheck">Type in which searches for base type.</param>
        bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != null && toCheck != typeof(object))
            {
                // Constructed generics are reduced to their open definition, so
                // RepositoryBase<X,Y> matches typeof(RepositoryBase<,>).
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        private void ExecuteSaveMethod<T>(object target, string interfaceName, string method, params object[] args)
        {
            // GetInterface returns null when the target lacks the interface, and the next line
            // then throws.
            var interfaces = target.GetType().GetInterface(interfaceName);
            var genericMethod = interfaces.GetMethod(method);
            // The interface method is generic, so it is closed over T before it is invoked.
            var boundMethod = genericMethod.MakeGenericMethod(typeof(T));
            boundMethod.Invoke(target, args);
        }

        /// <summary>
        /// The method is looked up by name on the concrete type. GetMethod throws if there are
        /// several overloads with that name.
        /// </summary>
        private void ExecuteSaveMethod<T>(object target, string method, params object[] args)
        {
            var allMethod = target.GetType();
            var genericMethod = allMethod.GetMethod(method);
            genericMethod.Invoke(target, args);
        }


        private IMarshalObject ExecuteGetByGuidMethod(object target, string interfaceName, string method, params object[] args)
        {
            var interfaces = target.GetType().GetInterface(interfaceName);
            var genericMethod = interfaces.GetMethod(method);
            return (IMarshalObject)genericMethod.Invoke(target, args);
        }

        private IMarshalObject ExecuteGetByGuidMethod(object target, string method, params object[] args)
        {
            var interfaces = target.GetType();
            var genericMethod = interfaces.GetMethod(method);
            return (IMarshalObject)genericMethod.Invoke(target, args);
        }

        /// <summary>
        /// Case-insensitive list of dictionary tables that are left out of parent export.
        /// </summary>
        private bool IsDictionary(string tableName)
        {
           return tableName.Equals("ALARM_RULE_MODE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("ALARM_TYPE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("DAY_TYPE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("DEVICE_TYPE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("EVENT_TYPE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("GRID_SCHEME", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("GR_TEMPLATE_TYPE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("GR_SETTINGS", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("PROXY_TYPE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("STREAM_TYPE", StringComparison.OrdinalIgnoreCase)
                || tableName.Equals("VENDOR", StringComparison.OrdinalIgnoreCase);
        }
    }
}
