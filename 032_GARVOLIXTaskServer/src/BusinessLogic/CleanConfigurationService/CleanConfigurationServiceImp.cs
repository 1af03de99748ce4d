/*
 * Wipes configuration data from the database, either all of it or only the objects tied to one
 * server. Callers reach the wipe through CleanDbSync, either directly, on a background task via
 * CleanDbAsync, or from CleanDbIfServerIsNotInConfiguration, which wipes the database and then
 * re-registers the current server. A ClearDatabaseTask value carries the server id and the
 * delete-all flag to RemoveAllObjects or RemoveObjectsLinkedToServer. The generic DeleteAll
 * applies that choice to a list of objects while sparing a fixed set of protected Guids.
 * Repositories come from the IoCServiceServer container, and the current server's identity comes
 * from the ServerNodeParameters singleton.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using FirebirdSql.Data.FirebirdClient;
    using GARVOLIX.MarshalObjects.Marshal;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;
    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
    using GARVOLIX.MarshalObjects.Marshal.LogTasks;
    using GARVOLIX.MarshalObjects.Marshal.Nodes;
    using GARVOLIX.MarshalObjects.Marshal.Schedule;
    using GARVOLIX.MarshalObjects.Marshal.Security;
    using GARVOLIX.MarshalObjects.Marshal.Sync;
    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
    using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
    using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
    using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
    using GARVOLIX.Repository.Interfaces.Alarm.Templates;
    using GARVOLIX.Repository.Interfaces.Archive;
    using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
    using GARVOLIX.Repository.Interfaces.AutoLoginClient;
    using GARVOLIX.Repository.Interfaces.Authentication;
    using GARVOLIX.Repository.Interfaces.Configs;
    using GARVOLIX.Repository.Interfaces.ConfigWindows;
    using GARVOLIX.Repository.Interfaces.Devices;
    using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
    using GARVOLIX.Repository.Interfaces.Schedules;
    using GARVOLIX.Repository.Interfaces.Security;
    using GARVOLIX.Repository.Interfaces.Settings;
    using GARVOLIX.Repository.Interfaces.StreamsSettings;
    using GARVOLIX.Repository.Interfaces.Surveillance;
    using GARVOLIX.Repository.Interfaces.Sync;
    using GARVOLIX.Repository.Interfaces.SystemLogs;
    using GARVOLIX.Repository.Interfaces.SystemMaintenance;
    using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService.Interfaces;
    using GARVOLIX.TaskServer.Core;
    using GARVOLIX.TaskServer.Core.Tasks;
    using GARVOLIX.TaskServer.Interface.Interfaces;
    using GARVOLIX.Utils;
    using GARVOLIX.Utils.Helpers;
    using Logger = GARVOLIX.Utils.Logger.Logger;
    using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;

    internal partial class CleanConfigurationServiceImp : ICleanConfigurationServiceImp, IUnistallFromConfigFacade
    {
        /// <summary>
        /// Soft-deletes the current server's own configuration record: it is loaded by the running
        /// node's ServerId, flagged deleted and saved back, not removed outright.
        /// </summary>
        public void ClearConfig()
        {
            IConfigServerImp configServerImp = IoCServiceServer.Instance.Get<IConfigServerImp>();
		    var mServer = configServerImp.GetByServerId(ServerNodeParameters.Instance.CurrentServer.ServerId);
            mServer.SetDeleted();
            configServerImp.Save(mServer); 
        }
        public void CleanDbIfServerIsNotInConfiguration()
        {
            IConfigSystemImp configSystemImp = IoCServiceServer.Instance.Get<IConfigSystemImp>();
            List<MarshalConfigSystem> systems = configSystemImp.GetAll();
            var currentServerParameters = ServerNodeParameters.Instance;
            var currentServer = currentServerParameters.CurrentServer;
            var defaultConfigSystem = currentServerParameters.CommonParameters.DefaultConfigSystem;

            // A wipe is needed only when this server still sits in the default configuration
            // system while at least one other system exists. For example, if the systems are only
            // the default one, Any is false and nothing is cleared; the same holds when the server
            // already belongs to a non-default system.
            if (currentServer.ConfigSystemGuid == defaultConfigSystem && systems.Any(x => x.Guid != defaultConfigSystem))
            {
                // The registration arguments are built before the wipe. Registration runs only
                // after CleanDbSync returns, so if the wipe throws, the exception propagates and
                // no registration is attempted.
                var args = SerializeCurrentServerParametersAsArgs(currentServer);
                CleanDbSync(currentServer.ServerId, true);
                configSystemImp.RegisterConfigurationIfNotExist(args);
            }
            else
            {
                Logger.Error(Resource.ClearDatabaseTaskServerHandler_DbClearingNotRequired);
            }
        }

        /// <summary>
        /// Builds a command-line style array of flag and value pairs, with the port converted to
        /// text, in the shape RegisterConfigurationIfNotExist accepts.
        /// </summary>
        private static string[] SerializeCurrentServerParametersAsArgs(MarshalConfigServer currentServer)
        {
            return new string[]
            {
                "-serverName", currentServer.DisplayName,
                "-serverIP", currentServer.IP,
                "-serverPort", currentServer.Port.ToString(),
                "-serverProtocol", currentServer.Protocol
            };
        }

        /// <summary>
        /// Starts the wipe on a thread-pool task and returns at once. The task is discarded, so the
        /// caller does not wait, and any exception rethrown by CleanDbSync stays on that task.
        /// </summary>
        public void CleanDbAsync(string serverId, bool deleteAll)
        {
            Task.Factory.StartNew(() => CleanDbSync(serverId, deleteAll));
        }

        /// <summary>
        /// Logs start and completion, and on failure logs the message and stack trace before
        /// rethrowing so callers still see the error.
        /// </summary>
        public void CleanDbSync(string serverId, bool deleteAll)
        {
            Logger.Error(Resource.ClearDatabaseTaskServerHandler_StartedTaskCleaningDatabase);
            var task = new ClearDatabaseTask(serverId, deleteAll);
            try
            {
                // deleteAll true removes every object regardless of server; false removes only
                // objects whose owning server matches serverId.
                if (deleteAll) RemoveAllObjects(task);
                else RemoveObjectsLinkedToServer(task);

                Logger.Error(Resource.ClearDatabaseTaskServerHandler_CompletedTaskCleaningDatabase);
            }
            catch (Exception ex)
            {
                Logger.Error(Resource.ClearDatabaseTaskServerHandler_TaskCleaningDatabaseInterrupted);
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Deletes every schedule not marked permanent. For each one it deletes the children first:
        /// the intervals of each daily schedule, then the daily schedules, then the holiday dates,
        /// and finally the schedule itself. The collections are loaded onto the schedule objects as
        /// it goes.
        /// </summary>
        private void DeleteNonpermanentSchedules()
        {
            IScheduleRepository scheduleRepository = IoCServiceGet<IScheduleRepository>();
            IDailyScheduleRepository dailyScheduleRepository = IoCServiceGet<IDailyScheduleRepository>();
            IScheduleIntervalRepository scheduleIntervalRepository = IoCServiceGet<IScheduleIntervalRepository>();
            IHolidayDateRepository holidayDateRepository = IoCServiceGet<IHolidayDateRepository>();

            List<MarshalSchedule> schedulesToDelete = scheduleRepository.GetAll()
                .Where(schedule => !schedule.IsPermanent)
                .ToList();

            foreach (MarshalSchedule schedule in schedulesToDelete)
            {
                schedule.DailySchedules = dailyScheduleRepository.GetDailySchedules(schedule.Guid);

                foreach (MarshalDailySchedule dailySchedule in schedule.DailySchedules)
                {
                    dailySchedule.Intervals = scheduleIntervalRepository.GetDailySheduleIntervals(dailySchedule.Guid)
                        .ToObservableCollection();

                    foreach (MarshalScheduleInterval interval in dailySchedule.Intervals)
                    {
                        scheduleIntervalRepository.Delete(interval);
                    }

                    dailyScheduleRepository.Delete(dailySchedule);
                }

                schedule.HolidayDates = holidayDateRepository.GetHolidayDates(schedule.Guid);

                foreach (MarshalHolidayDate holidayDate in schedule.HolidayDates)
                {
                    holidayDateRepository.Delete(holidayDate);
                }

                scheduleRepository.Delete(schedule);
            }
        }

        /// <summary>
        /// When no identificator setting is stored, Load yields null and the method returns without
        /// saving; otherwise the setting is flagged deleted and saved.
        /// </summary>
        private void DeleteServerIdentificatorSetting(IServerIdentificatorSettingsRepository repository)
        {
            var settingServerIdentificator = repository.Load();
            if (settingServerIdentificator == null)
                return;
            settingServerIdentificator.SetDeleted();
            repository.Save(settingServerIdentificator);
        }

        /// <summary>
        /// Same pattern as the identificator setting: a missing record is skipped, an existing one
        /// is flagged deleted and saved.
        /// </summary>
        private void DeleteSystemLogSetting(ISystemLogSettingRepository repository)
        {
            var systemLogSetting = repository.Load();
            if(systemLogSetting == null)
                return;
            systemLogSetting.SetDeleted();
            repository.Save(systemLogSetting);
        }

        /// <summary>
        /// Removes every executed-task record by its TaskId. GetAll is materialised first, so the
        /// loop does not iterate while the repository deletes.
        /// </summary>
        private void DeleteExecutedTasks()
        {
            IExecutedTaskRepository executedTaskRepository = IoCServiceGet<IExecutedTaskRepository>();
            List<MarshalExecutedTask> configClients = executedTaskRepository.GetAll()
                .ToList();

            foreach (MarshalExecutedTask executedTask in configClients)
            {
                executedTaskRepository.Delete(executedTask.TaskId);
            }
        }

        /// <summary>
        /// funcGetAll supplies the candidates and actionDelete persists each removal. Objects are
        /// taken only if they are not protected and either the task deletes everything or the
        /// object is a server object whose server's ServerId equals task.ServerId.
        /// </summary>
        private void DeleteAll<T>(ClearDatabaseTask task, 
            Func<List<T>> funcGetAll, Action<T> actionDelete) where T: IMarshalObject
        {
            try
            {
                List<T> items = funcGetAll();

                foreach (var mObject in items)
                {
                    // The protected check runs before the delete-all test, so protected objects
                    // survive even a full wipe.
                    if (IsDontRemove(mObject)) continue;

                    // Objects that are not MarshalServerObject make GetServerObject return null,
                    // so they are removed only when IsDeleteAll is set. A server object with a
                    // null Server is likewise kept in per-server mode.
                    if (task.IsDeleteAll || (GetServerObject(mObject) != null && GetServerObject(mObject).Server != null && GetServerObject(mObject).Server.ServerId.Equals(task.ServerId)))
                    {
                        // Created and edited markers are cleared and the deleted flag set before
                        // actionDelete, so the object reaches the repository in the deleted state
                        // only.
                        mObject.ResetCreated();
                        mObject.ResetEdited();
                        mObject.SetDeleted();
                        actionDelete(mObject);
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// True for the administrator user and role, the external role, the default config system
        /// and window, the Strazh Guid, and two fixed Guids. DeleteAll never removes these.
        /// </summary>
        private bool IsDontRemove(IMarshalObject mObject)
        {
            return mObject.Guid == ServerNodeParameters.Instance.CommonParameters.UserAdmin ||
                   mObject.Guid == ServerNodeParameters.Instance.CommonParameters.StrazhGuid ||
                   mObject.Guid == ServerNodeParameters.Instance.CommonParameters.RoleAdmin ||
                   mObject.Guid == ServerNodeParameters.Instance.CommonParameters.ExternalRoleGuid ||
                   mObject.Guid == new Guid("21c2be69-c03a-4bf0-a8b6-559f0770ce4e") ||
                   mObject.Guid == new Guid("09e3d8b1-b5e2-44fb-8276-f83f7c67a30c") ||
                   mObject.Guid == ServerNodeParameters.Instance.CommonParameters.DefaultConfigSystem ||
                   mObject.Guid == ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindow;
        }

        /// <summary>
        /// A plain type test: returns null for any object that is not a MarshalServerObject.
        /// </summary>
        private MarshalServerObject GetServerObject(IMarshalObject mObject)
        {
            return mObject as MarshalServerObject;
        }

        /// <summary>
        /// Shorthand that resolves a service from the shared IoCServiceServer container.
        /// </summary>
        private T IoCServiceGet<T>()
            where T: class
        {
            return IoCServiceServer.Instance.Get<T>();
        }

        /// <summary>
        /// Immutable pair passed through the cleanup path to carry which server is targeted and
        /// whether every object should go.
        /// </summary>
        private struct ClearDatabaseTask
        {
            public readonly string ServerId;
            public readonly bool IsDeleteAll;
            
            public ClearDatabaseTask(string serverId, bool isDeleteAll)
            {
                // Zero-initialises every field of the struct before the two fields are assigned.
                this = new ClearDatabaseTask();
                ServerId = serverId;
                IsDeleteAll = isDeleteAll;
            }
        }
    }
}
