/*
 * Fronts the system log operations. Reads go to the view and event type components, settings go to
 * ISystemLogSettingImp, deletion goes to the repository, and new records go to ILogQueueManagment.
 * All collaborators are resolved from the IoC container when the object is created. AddLogRecord
 * chooses the synchronous or queued write path through IsSyncAdd. SaveSettings stores new settings
 * and at once clears records older than the new keeping period.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Trx;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs
{
    public class SystemLogsImp : Interfaces.ISystemLogImp, ISystemLogFacade
    {
        /// <summary>
        /// Held by Clear so concurrent clears through this instance run one after another.
        /// </summary>
        readonly object _lock = new object();

        private readonly ISystemLogRepository _systemLogRepository = IoCServiceServer.Instance.Get<ISystemLogRepository>();
        private readonly ISystemLogViewImp _systemLogViewImp = IoCServiceServer.Instance.Get<ISystemLogViewImp>();
        private readonly IEventGeneralTypeImp _eventGeneralTypeImp = IoCServiceServer.Instance.Get<IEventGeneralTypeImp>();
        private readonly ISystemLogSettingImp _systemLogSettingImp = IoCServiceServer.Instance.Get<ISystemLogSettingImp>();
        
        private readonly ILogQueueManagment _logQueueManagment = IoCServiceServer.Instance.Get<ILogQueueManagment>();

        public List<MarshalEventGeneralType> GetFilter()
        {
            return _eventGeneralTypeImp.GetAll();
        }

        public List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count)
        {
            return _systemLogViewImp.GetAll(start, end, types, count);
        }

        public bool Clear(int day)
        {
            try
            {
                Monitor.Enter(_lock);
                // The cutoff moves back day days from the current local time; day = 30 gives a
                // cutoff 30 days before now, and day = 0 gives the current moment.
                var filterDate = DateTime.Now.AddDays(-1 * day);
                return _systemLogRepository.Clear(filterDate);
            }
            finally
            {
                Monitor.Exit(_lock);
            }
        }

        public void AddLogRecord(DateTime dateTime, SystemLogEventTypes eventType, string userName = null, string[] messageParameters = null, MarshalDevice device = null,
                                MarshalChannel channel = null)
        {
            // With the base IsSyncAdd every event type takes the queued path; a subclass can
            // override it to make chosen types write synchronously.
            if (IsSyncAdd(eventType))
            {
                _logQueueManagment.StartAddSync(dateTime, eventType, userName, messageParameters, device, channel);
            }
            else
            {
                _logQueueManagment.StartAddAsync(dateTime, eventType, userName, messageParameters, device, channel);
            }
        }

        public MarshalSystemLogSettings LoadSettings()
        {
            return _systemLogSettingImp.Load();
        }

        public Guid SaveSettings(MarshalSystemLogSettings settings)
        {
            var tx = new Tx();
            // Saving and clearing run inside one Tx delegate, and the value returned is the
            // settings' Guid.
            return tx.RequiredReadUncommitted(() =>
                {
                    _systemLogSettingImp.Save(settings);
                    Clear(settings.KeepingDay);
                    return settings.Guid;
                });
        }

        virtual protected bool IsSyncAdd(SystemLogEventTypes eventType)
        {
            
            return false;
        }
    }
}
