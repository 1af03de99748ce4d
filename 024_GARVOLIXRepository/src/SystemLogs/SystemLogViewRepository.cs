/*
 * Reads system log records from the database within a time window and turns each into a
 * MarshalSystemLogView stamped with the current server node. Both GetAll overloads open their own
 * database context, filter and sort the rows newest first, and keep at most count of them. Each
 * row is then passed to the private Update that copies its columns into the view. A second Update
 * overload goes the other way, filling a SYSTEM_LOG entity from a view by looking up the device,
 * event type and channel it names.
 */
using GARVOLIX.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.Repository.Linq;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.SystemLogs
{
    /// <summary>
    /// Архив системных сообщений
    /// </summary>
    public class SystemLogViewRepository : ISystemLogViewRepository
    {
        /// <summary>
        /// Получение списка событий из журнала
        /// </summary>
        /// <param name="start">Начало временного интервала поиска</param>
        /// <param name="end">Конец временного интервала</param>
        /// <param name="types">Список запрашиваемых типов событий</param>
        /// <param name="count">Кол-во последних в временном интервале</param>
        public List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                var mSystemLogViews = new List<MarshalSystemLogView>();
                // Event type GUIDs are held as text in the database, so the requested Guids are
                // turned into strings for the Contains comparison.
                var sTypes = types.Select(type => type.ToString()).ToList();
                // Both time bounds are inclusive, and rows with no event type are left out.
                var recordset = db.SYSTEM_LOG.Where(systemLogItem => (systemLogItem.EVENT_CONCRETE_TYPE != null
                                                                  && sTypes.Contains(systemLogItem.EVENT_CONCRETE_TYPE.GUID)
                                                                  && systemLogItem.DATETIME >= start
                                                                  && systemLogItem.DATETIME <= end)
                                                                 
                                                     );
                // Sorting descending before Take keeps the latest rows: with 500 matching rows and
                // count 100, the 100 newest come back, newest first; a count of 0 gives an empty
                // list.
                var range = recordset.OrderByDescending(systemLogItem => systemLogItem.DATETIME).Take(count);
                
                // Enumerating runs the query, so this must happen inside the using block while the
                // context is still open.
                foreach (var systemLogItem in range)
                {
                    var mSystemLogItem = new MarshalSystemLogView(ServerNodeParameters.Instance.CurrentServer);
                    Update(mSystemLogItem, systemLogItem, db);
                    mSystemLogViews.Add(mSystemLogItem);
                }
                return mSystemLogViews;
            }
        }

        public List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, int count)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                var mSystemLogViews = new List<MarshalSystemLogView>();
                // Unlike the typed overload, this one also returns rows that have no event type.
                var range = db.SYSTEM_LOG.Where(systemLogItem => (systemLogItem.DATETIME >= start
                                                                  && systemLogItem.DATETIME <= end)).OrderByDescending(systemLogItem => systemLogItem.DATETIME).Take(count);

                foreach (var systemLogItem in range)
                {
                    var mSystemLogItem = new MarshalSystemLogView(ServerNodeParameters.Instance.CurrentServer);
                    Update(mSystemLogItem, systemLogItem, db);
                    mSystemLogViews.Add(mSystemLogItem);
                }
                return mSystemLogViews;
            }
        }

        private void Update(MarshalSystemLogView mSystemLogView, SYSTEM_LOG systemLogView, GarvolixVmsManager db)
        {
            // Guid.Parse throws if the stored GUID text is not a valid GUID.
            mSystemLogView.Guid = Guid.Parse(systemLogView.GUID);
            mSystemLogView.Date = systemLogView.DATETIME;
            mSystemLogView.Device = systemLogView.DEVICE_TXT;
            // If the row has no event type, EventConcreteTypeGuid is left unset.
            if (systemLogView.EVENT_CONCRETE_TYPE != null)
            {
                mSystemLogView.EventConcreteTypeGuid = Guid.Parse(systemLogView.EVENT_CONCRETE_TYPE.GUID);
            }
            mSystemLogView.Message = systemLogView.MESSAGE;
            mSystemLogView.Username = systemLogView.USERNAME;
            mSystemLogView.Channel = systemLogView.CHANNEL_TXT;
        }

        private void Update(SYSTEM_LOG systemLogView, MarshalSystemLogView mSystemLogView, GarvolixVmsManager db)
        {
            // If a record with the same GUID exists, its RECORD_ID is copied so the entity refers
            // to that row; otherwise RECORD_ID is left as it was.
            var systemLog = LinqHelper.FirstOrDefault(db.SYSTEM_LOG, sl => sl, mSystemLogView.Guid, "GUID");
            if (systemLog != null)
            {
                systemLogView.RECORD_ID = systemLog.RECORD_ID;
            }
            systemLogView.DATETIME = mSystemLogView.Date;
            // Device is looked up by name, so an unknown name leaves DEVICE null.
            systemLogView.DEVICE = db.DEVICE.FirstOrDefault(dev => (dev.NAME == mSystemLogView.Device));
            // If the event type GUID is not found, EVENT_CONCRETE_TYPE_ID keeps its earlier value.
            var eventConcreteType = LinqHelper.FirstOrDefault(db.EVENT_CONCRETE_TYPE, ect => ect, mSystemLogView.EventConcreteTypeGuid, "GUID");
            if (eventConcreteType != null)
            {
                systemLogView.EVENT_CONCRETE_TYPE_ID = eventConcreteType.ID;
            }
            systemLogView.MESSAGE = mSystemLogView.Message;
            systemLogView.USERNAME = mSystemLogView.Username;
            // The channel must match both the device name and the channel name, so channels with
            // the same name on other devices are not picked.
            systemLogView.CHANNEL = db.CHANNEL.FirstOrDefault(ch => (ch.DEVICE.NAME == mSystemLogView.Device && ch.NAME == mSystemLogView.Channel));
        }
    }
}
