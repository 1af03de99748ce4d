/*
 * Forwards alarm start and stop requests to an IAlarmServiceExecuteImp resolved from the service
 * container at construction. Three source kinds are handled: detection, input and external. Each
 * has a synchronous and an asynchronous start and stop, and a whole rule can also be started
 * either way. Starting an external source or a rule also carries an external event guid, but
 * stopping an external source does not. No arguments are changed, so the sync or async behaviour
 * depends entirely on the implementation.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.Wcf.Contracts;

namespace GARVOLIX.TaskServer.TaskServerFacade.AlarmServices
{
    public class AlarmServiceExecuteFacade : IAlarmServiceExecuteFacade
    {
        /// <summary>
        /// The container must be registered before the first facade is created, because this
        /// initializer resolves from it.
        /// </summary>
        private readonly IAlarmServiceExecuteImp _alarmServiceExecuteImp =
            IoCServiceServer.Instance.Get<IAlarmServiceExecuteImp>();

        public void StartSync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _alarmServiceExecuteImp.StartSync(source, date);
        }

        public void StartAsync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _alarmServiceExecuteImp.StartAsync(source, date);
        }

        public void StartSync(MarshalAlarmSourceInput source, DateTime date)
        {
            _alarmServiceExecuteImp.StartSync(source, date);
        }

        public void StartAsync(MarshalAlarmSourceInput source, DateTime date)
        {
            _alarmServiceExecuteImp.StartAsync(source, date);
        }

        /// <summary>
        /// External sources take an extra event guid on start, passed on together with the source
        /// and date.
        /// </summary>
        public void StartSync(MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent)
        {
            _alarmServiceExecuteImp.StartSync(source, date, externalEvent);
        }

        public void StartAsync(MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent)
        {
            _alarmServiceExecuteImp.StartAsync(source, date, externalEvent);
        }

        /// <summary>
        /// A whole rule can be started, but there is no matching stop for rules; stopping works per
        /// source.
        /// </summary>
        public void StartSync(MarshalAlarmRule rule, DateTime date, Guid externalEvent)
        {
            _alarmServiceExecuteImp.StartSync(rule, date, externalEvent);
        }

        public void StartAsync(MarshalAlarmRule rule, DateTime date, Guid externalEvent)
        {
            _alarmServiceExecuteImp.StartAsync(rule, date, externalEvent);
        }

        /// <summary>
        /// The Stop methods for each source kind list the async variant before the sync one, the
        /// reverse of the Start methods, but both forward identically.
        /// </summary>
        public void StopAsync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _alarmServiceExecuteImp.StopAsync(source, date);
        }

        public void StopSync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _alarmServiceExecuteImp.StopSync(source, date);
        }

        public void StopAsync(MarshalAlarmSourceInput source, DateTime date)
        {
            _alarmServiceExecuteImp.StopAsync(source, date);
        }

        public void StopSync(MarshalAlarmSourceInput source, DateTime date)
        {
            _alarmServiceExecuteImp.StopSync(source, date);
        }

        /// <summary>
        /// Stopping an external source takes no event guid, only the source and the date.
        /// </summary>
        public void StopAsync(MarshalAlarmSourceExternal source, DateTime date)
        {
            _alarmServiceExecuteImp.StopAsync(source, date);
        }

        public void StopSync(MarshalAlarmSourceExternal source, DateTime date)
        {
            _alarmServiceExecuteImp.StopSync(source, date);
        }
    }
}
