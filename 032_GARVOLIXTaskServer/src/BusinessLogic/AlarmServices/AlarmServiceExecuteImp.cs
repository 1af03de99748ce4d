/*
 * Routes alarm start and stop requests to one of three reaction services, one each for detection,
 * input and external alarm sources. The three services are resolved from the IoC container once,
 * when an instance is built. Overloads that take a source pick the reaction from the parameter
 * type when the code is compiled. Overloads that take a whole rule pick it at run time from the
 * exact type of rule.Source. Each Sync/Async pair forwards its arguments unchanged, so whether the
 * caller blocks is decided entirely by the reaction method that is called.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices
{
    internal class AlarmServiceExecuteImp : IAlarmServiceExecuteImp, IAlarmServiceExecuteFacade
    {
        /// <summary>
        /// These field initializers run on construction, so every reaction interface must already
        /// be registered in the container or building this class fails.
        /// </summary>
        private readonly IAlarmSourceDetectionReaction _detectionReaction = IoCServiceServer.Instance.Get<IAlarmSourceDetectionReaction>();
        private readonly IAlarmSourceInputReaction _inputReaction = IoCServiceServer.Instance.Get<IAlarmSourceInputReaction>();
        private readonly IAlarmSourceExternalReaction _externalReaction = IoCServiceServer.Instance.Get<IAlarmSourceExternalReaction>();
        /// <summary>
        /// Detection and input alarms carry no external event, so Guid.Empty is passed; downstream
        /// that keeps the recording type MoveDetection or Alarm instead of ExternalClient.
        /// </summary>
        public void StartSync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _detectionReaction.StartSync(source, date, Guid.Empty);
        }

        public void StartAsync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _detectionReaction.StartAsync(source, date, Guid.Empty);
        }

        public void StartSync(MarshalAlarmSourceInput source, DateTime date)
        {
            _inputReaction.StartSync(source, date, Guid.Empty);
        }

        public void StartAsync(MarshalAlarmSourceInput source, DateTime date)
        {
            _inputReaction.StartAsync(source, date, Guid.Empty);
        }

        /// <summary>
        /// External sources carry a caller-supplied event Guid; a non-empty value later makes the
        /// recording handler tag the archive event as ExternalClient.
        /// </summary>
        public void StartSync(MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent)
        {
            _externalReaction.StartSync(source, date, externalEvent);
        }

        public void StartAsync(MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent)
        {
            _externalReaction.StartAsync(source, date, externalEvent);
        }

        /// <summary>
        /// Dispatch compares exact runtime types, so a Source whose type derives from one of the
        /// three classes, or is any other type, matches no branch and the call does nothing. A null
        /// rule or null Source throws NullReferenceException.
        /// </summary>
        public void StartSync(MarshalAlarmRule rule, DateTime date, Guid externalEvent)
        {
            if (rule.Source.GetType() == typeof(MarshalAlarmSourceDetection))
            {
                _detectionReaction.StartSync(rule, date, externalEvent);
            }
            else if (rule.Source.GetType() == typeof(MarshalAlarmSourceInput))
            {
                _inputReaction.StartSync(rule, date, externalEvent);
            }
            else if (rule.Source.GetType() == typeof(MarshalAlarmSourceExternal))
            {
                _externalReaction.StartSync(rule, date, externalEvent);
            }
        }

        /// <summary>
        /// Uses the same exact-type dispatch as the synchronous rule overload above, with the same
        /// silent no-op for unmatched source types.
        /// </summary>
        public void StartAsync(MarshalAlarmRule rule, DateTime date, Guid externalEvent)
        {
            if (rule.Source.GetType() == typeof(MarshalAlarmSourceDetection))
            {
                _detectionReaction.StartAsync(rule, date, externalEvent);
            }
            else if (rule.Source.GetType() == typeof(MarshalAlarmSourceInput))
            {
                _inputReaction.StartAsync(rule, date, externalEvent);
            }
            else if (rule.Source.GetType() == typeof(MarshalAlarmSourceExternal))
            {
                _externalReaction.StartAsync(rule, date, externalEvent);
            }
        }

        /// <summary>
        /// Stop calls carry no external-event Guid; only the source and the time are forwarded.
        /// </summary>
        public void StopAsync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _detectionReaction.StopAsync(source, date);
        }

        public void StopSync(MarshalAlarmSourceDetection source, DateTime date)
        {
            _detectionReaction.StopSync(source, date);
        }

        public void StopAsync(MarshalAlarmSourceInput source, DateTime date)
        {
            _inputReaction.StopAsync(source, date);
        }

        public void StopSync(MarshalAlarmSourceInput source, DateTime date)
        {
            _inputReaction.StopSync(source, date);
        }

        public void StopAsync(MarshalAlarmSourceExternal source, DateTime date)
        {
            _externalReaction.StopAsync(source, date);
        }

        public void StopSync(MarshalAlarmSourceExternal source, DateTime date)
        {
            _externalReaction.StopSync(source, date);
        }

        /// <summary>
        /// Forwards to the detection and input reactions only; the external reaction is not called
        /// here.
        /// </summary>
        public void StopForDevice(MarshalDevice device)
        {
            _detectionReaction.StopForDevice(device);
            _inputReaction.StopForDevice(device);
        }
    }
}
