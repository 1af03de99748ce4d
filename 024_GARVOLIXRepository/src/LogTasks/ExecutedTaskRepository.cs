/*
 * Stores and reads executed-task records, each holding a task id, an execution date, a user login
 * and a serialized task tree. Writes go straight to the database through ADO.NET commands: a
 * stored procedure for create-or-update and a plain DELETE. Reads go through a GarvolixVmsManager
 * context. After a successful write, the shared repository cache is refreshed in three ways: the
 * per-task entry is put or removed, the all-items entry is dropped, and every cached date-range
 * result from GetTrackedTasksFromDb is cleared by key prefix. The two Update overrides copy fields
 * between the database row and the marshal object, storing the Guid in its string form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using GARVOLIX.Repository.Utils;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Utils.Logger;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.LogTasks;

namespace GARVOLIX.Repository.LogTasks
{
    public class ExecutedTaskRepository : RepositoryBase<EXECUTED_TASK, MarshalExecutedTask>, IExecutedTaskRepository
    {
        #region Properties

        /// <summary>
        /// Prefix for the cache keys of date-range queries; writes remove every key containing it,
        /// so all cached ranges are dropped at once.
        /// </summary>
        private const string KeyGetTrackedTasksFromDb = "ExecutedTaskRepository_GetTrackedTasksFromDb";

        #endregion

        #region Methods

        /// <summary>
        /// Upserts through a stored procedure, then updates the cache. The cache calls come after
        /// ExecuteNonQuery, so a write that throws leaves the cache untouched.
        /// </summary>
        public void CreateOrUpdateCommand(MarshalExecutedTask mEntity)
        {
            using (var connection = GetConnection())
            {
                connection.Open();

                try
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "EXECUTED_TASK_INSERT_OR_UPDATE";
                        command.CommandType = CommandType.StoredProcedure;

                        AddParameter(command.Parameters, "@P_TASK_ID", mEntity.TaskId);
                        AddParameter(command.Parameters, "@P_EXECUTE_DATE", mEntity.ExecutedDate);
                        AddParameter(command.Parameters, "@P_USER_LOGIN", mEntity.UserLogin);
                        AddParameter(command.Parameters, "@P_TASK_TREE", mEntity.TaskTree);
                         
                        command.ExecuteNonQuery();
                    }

                    // The saved object becomes the cached entry for its task id. The all-items and
                    // range entries are removed so the next read rebuilds them from the table.
                    _repositoryCache.Put(mEntity.TaskId, mEntity, true);
                    _repositoryCache.Remove(GetCacheKeyForAll());
                    _repositoryCache.RemoveByContainsKey(KeyGetTrackedTasksFromDb);
                }
                catch (System.Exception ex)
                {
                    // Failures are logged and rethrown, so callers can tell a failed save from
                    // a successful one.
                    Logger.Error(TaskServer.Core.Resource.ExecutedTaskRepository_UnsuccessfulAttemptSave, ex.Message);
                    Logger.Error("StackTrace: {0}", ex.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns task trees keyed by task id for rows dated within [limit, topLimit), with limit
        /// inclusive and topLimit exclusive. ToDictionary throws if two rows share a TASK_ID.
        /// </summary>
        public Dictionary<Guid, byte[]> GetTrackedTasksFromDb(DateTime limit, DateTime topLimit)
        {
            // The key embeds both bounds as DateTime text (prefix, "_", limit, "_", topLimit), so
            // each distinct range is cached separately.
            var key = $"{KeyGetTrackedTasksFromDb}_{limit}_{topLimit}";

            Dictionary<Guid, byte[]> tasksByGuid;
            if (_repositoryCache.Get(key, out tasksByGuid, false))
            {
                return tasksByGuid;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                tasksByGuid = context.EXECUTED_TASK.Where(et => et.EXECUTE_DATE >= limit && et.EXECUTE_DATE < topLimit).OrderByDescending(et => et.EXECUTE_DATE).ToDictionary(et => Guid.Parse(et.TASK_ID), et => et.TASK_TREE);

                // The result stays cached under this range key until a create, update or delete
                // clears the prefix.
                _repositoryCache.Put(key, tasksByGuid, false, false);
            }

            return tasksByGuid;
        }

        /// <summary>
        /// Deletes by task id. Errors are logged here, and the cache removals sit after
        /// ExecuteNonQuery, so a failed delete leaves the cache as it was.
        /// </summary>
        public void Delete(Guid taskId)
        {
            using (var connection = GetConnection())
            {
                connection.Open();

                try
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = @"DELETE FROM EXECUTED_TASK WHERE TASK_ID = @P_TASK_ID";

                        AddParameter(command.Parameters, "@P_TASK_ID", taskId);

                        command.ExecuteNonQuery();
                    }

                    _repositoryCache.Remove(taskId);
                    _repositoryCache.Remove(GetCacheKeyForAll());
                    _repositoryCache.RemoveByContainsKey(KeyGetTrackedTasksFromDb);
                }
                catch (System.Exception ex)
                {
                    Logger.Error(TaskServer.Core.Resource.ExecutedTaskRepository_UnsuccessfulAttemptSave, ex.Message);
                    Logger.Error("StackTrace: {0}", ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Finds the row with the latest EXECUTE_DATE strictly before topLimit, skipping rows that
        /// hold the default DateTime (DateTime.MinValue). Returns that row's id and tree, or null
        /// when no row qualifies.
        /// </summary>
        public Tuple<Guid, byte[]> GetFirstOrDefaultEarliestTask(DateTime topLimit)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var defaultDate = new DateTime();

                var exeTask = context.EXECUTED_TASK.Where(et => et.EXECUTE_DATE != defaultDate
                    && et.EXECUTE_DATE < topLimit)
                    .OrderByDescending(et => et.EXECUTE_DATE)
                    .FirstOrDefault();
                if (exeTask != null)
                {
                    return new Tuple<Guid, byte[]>(Guid.Parse(exeTask.TASK_ID), exeTask.TASK_TREE);
                }

                return null;
            }
        }

        /// <summary>
        /// Reads one record straight from the context without consulting the cache; returns null
        /// when no row matches.
        /// </summary>
        public MarshalExecutedTask GetByTaskId(Guid taskId)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // TASK_ID is a string column, so the Guid is compared in its ToString form, the
                // same form the second Update writes.
                var sTaskId = taskId.ToString();
                var executedTask = context.EXECUTED_TASK.FirstOrDefault(et => et.TASK_ID == sTaskId);
                if (executedTask != null)
                {
                    var mExecutedTask = new MarshalExecutedTask();
                    Update(mExecutedTask, executedTask, context);

                    return mExecutedTask;
                }

                return null;
            }
        }

        protected override MarshalExecutedTask CreateMarshalEntity()
        {
            return new MarshalExecutedTask();
        }

        /// <summary>
        /// Executed tasks have no integer key; every row gets 0, and identity comes from TASK_ID
        /// via GetGuid.
        /// </summary>
        protected override int GetId(EXECUTED_TASK dbEntity)
        {
            return 0;
        }

        protected override void BeforeRemove(EXECUTED_TASK dbEntity)
        {
        }

        protected override string GetGuid(EXECUTED_TASK dbEntity)
        {
            return dbEntity.TASK_ID;
        }

        protected override void Update(MarshalExecutedTask mEntity, EXECUTED_TASK dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if TASK_ID does not hold a valid Guid string.
            mEntity.TaskId = Guid.Parse(dbEntity.TASK_ID);
            mEntity.ExecutedDate = dbEntity.EXECUTE_DATE;
            mEntity.UserLogin = dbEntity.USER_LOGIN;
            mEntity.TaskTree = dbEntity.TASK_TREE;
        }

        protected override void Update(EXECUTED_TASK dbEntity, MarshalExecutedTask mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.TASK_ID = mEntity.TaskId.ToString();
            dbEntity.EXECUTE_DATE = mEntity.ExecutedDate;
            dbEntity.USER_LOGIN = mEntity.UserLogin;
            dbEntity.TASK_TREE = mEntity.TaskTree;
        }

        #endregion
    }
}
