/*
 * Handles third-party alarm-rule requests: listing, starting, stopping, checking and enabling
 * rules, and arming or disarming channels. Every rule lookup goes through GetExternalRule, so a
 * rule whose source is not external is reported as if it did not exist. A timed start stores a
 * TimerAction in the process-wide RuleTimerHolder, keyed by rule Guid. Both the timer's callback
 * and an explicit stop cancel that entry before stopping the rule, so the holder keeps at most one
 * timer per rule. Starts and stops are passed to StartAsync and StopAsync, and the reply is
 * returned straight after the call.
 */
using System;
using System.Linq;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.Utils.Generics;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.IntegrationSupport.Implementation
{
    /// <summary>
    /// Правила тревог для сторонней системы: доступны только правила с внешним источником.
    /// </summary>
    public class AlarmRulesImp : ImplementationBase
    {
        /// <summary>
        /// Таймеры остановки правил, запущенных с ограничением по времени, по идентификатору правила.
        /// </summary>
        private sealed class RuleTimerHolder : GenericSimpleHolder<Guid, TimerAction>
        {
            /// <summary>
            /// There is one shared instance, so a timer set by one request can be cancelled by a
            /// later stop request or replaced by another timed start of the same rule.
            /// </summary>
            public static readonly RuleTimerHolder Instance = new RuleTimerHolder();

            private RuleTimerHolder()
                : base(false)
            {
            }

            public void Set(Guid ruleGuid, TimerAction timer)
            {
                // The lock is the same one Cancel takes. Disposing the old timer, removing it and
                // storing the new one therefore happen as a single step relative to a timer
                // callback running Cancel.
                lock (_syncRoot)
                {
                    TimerAction old;
                    if (TryGetValue(ruleGuid, out old))
                    {
                        old.Dispose();
                        Remove(ruleGuid);
                    }
                    SetValue(ruleGuid, timer);
                }
            }

            /// <summary>
            /// Does nothing when no timer is held for the rule, so the timer callback and
            /// AlarmRuleStopExecution can both call it for the same rule without failing.
            /// </summary>
            public void Cancel(Guid ruleGuid)
            {
                lock (_syncRoot)
                {
                    TimerAction timer;
                    if (TryGetValue(ruleGuid, out timer))
                    {
                        timer.Dispose();
                        Remove(ruleGuid);
                    }
                }
            }
        }

        public AlarmRulesOut GetAlarmRules(AlarmRulesIn documentIn, AlarmRulesOut documentOut)
        {
            try
            {
                // Each rule is reduced to its Guid and Name for the reply.
                documentOut.AlarmRules = IoCServiceHelper.AlarmRuleFacade.GetExternalAll()
                    .Select(rule => new AlarmRule { Guid = rule.Guid, Name = rule.Name })
                    .ToList();
            }
            catch (Exception e)
            {
                // Any failure is logged against the session and replaced by an
                // AlarmRulesErrorException created without the original message.
                _loggerHelper.WriteLog(documentIn.Header.Session, e.Message);
                throw new AlarmRulesErrorException();
            }

            return documentOut;
        }

        public AlarmRuleExecuteOut AlarmRuleExecute(AlarmRuleExecuteIn documentIn, AlarmRuleExecuteOut documentOut)
        {
            // GetExternalSource rejects an empty external event Guid, and a missing or
            // non-external rule, before anything is started.
            var source = GetExternalSource(documentIn.AlarmRuleGuid, documentIn.ExternalEventGuid);

            IoCServiceHelper.AlarmServiceExecute.StartAsync(source, DateTime.Now, documentIn.ExternalEventGuid);

            return documentOut;
        }

        /// <summary>
        /// Запускает правило и останавливает его по истечении Timeout секунд; повторный запуск
        /// того же правила заменяет прежний таймер.
        /// </summary>
        public AlarmRuleExecuteWithTimeoutOut AlarmRuleExecuteWithTimeout(AlarmRuleExecuteWithTimeoutIn documentIn, AlarmRuleExecuteWithTimeoutOut documentOut)
        {
            var source = GetExternalSource(documentIn.AlarmRuleGuid, documentIn.ExternalEventGuid);

            IoCServiceHelper.AlarmServiceExecute.StartAsync(source, DateTime.Now, documentIn.ExternalEventGuid);

            // With a Timeout of zero or less, the rule starts without a stop timer and the holder
            // is left untouched.
            if (documentIn.Timeout > 0)
            {
                // The Guid is copied into a local so the closure captures the value rather than
                // the request document.
                var ruleGuid = documentIn.AlarmRuleGuid;
                var timer = new TimerAction(documentIn.Timeout, () =>
                {
                    // The callback first removes its own entry, then stops the same source object
                    // that was started above.
                    RuleTimerHolder.Instance.Cancel(ruleGuid);
                    IoCServiceHelper.AlarmServiceExecute.StopAsync(source, DateTime.Now);
                });
                // The timer is stored before Start, so it is already in the holder if it fires and
                // calls Cancel.
                RuleTimerHolder.Instance.Set(ruleGuid, timer);
                timer.Start();
            }

            return documentOut;
        }

        public AlarmRuleStopExecutionOut AlarmRuleStopExecution(AlarmRuleStopExecutionIn documentIn, AlarmRuleStopExecutionOut documentOut)
        {
            // The rule must exist and be external. Its timer is removed from the holder before the
            // stop call.
            var source = GetExternalRule(documentIn.AlarmRuleGuid).Source as MarshalAlarmSourceExternal;

            RuleTimerHolder.Instance.Cancel(documentIn.AlarmRuleGuid);
            IoCServiceHelper.AlarmServiceExecute.StopAsync(source, DateTime.Now);

            return documentOut;
        }

        /// <summary>
        /// Успешный ответ, если внешнее правило с таким идентификатором есть; иначе ошибка 702.
        /// </summary>
        public AlarmRuleCheckExistOut AlarmRuleCheckExist(AlarmRuleCheckExistIn documentIn, AlarmRuleCheckExistOut documentOut)
        {
            // The returned rule is discarded; only the exception thrown by GetExternalRule
            // matters.
            GetExternalRule(documentIn.AlarmRuleGuid);

            return documentOut;
        }

        /// <summary>
        /// Ставит канал на охрану.
        /// </summary>
        public AlarmSetChannelOut AlarmSetChannel(AlarmSetChannelIn documentIn, AlarmSetChannelOut documentOut)
        {
            // The channel is resolved from the device Guid and channel number, and the session's
            // access to it is checked before the armed state changes.
            var channel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
            CheckAllowChannel(documentIn.Header.Session, channel.Guid);

            IoCServiceHelper.AlarmRuleFacade.AlarmSetChannel(channel.Guid, true);

            return documentOut;
        }

        /// <summary>
        /// Снимает канал с охраны.
        /// </summary>
        public AlarmDisableChannelOut AlarmDisableChannel(AlarmDisableChannelIn documentIn, AlarmDisableChannelOut documentOut)
        {
            var channel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
            CheckAllowChannel(documentIn.Header.Session, channel.Guid);

            IoCServiceHelper.AlarmRuleFacade.AlarmSetChannel(channel.Guid, false);

            return documentOut;
        }

        /// <summary>
        /// Включает (Active) или выключает (Disable) внешнее правило и сохраняет его.
        /// </summary>
        public AlarmRuleSetActiveOut AlarmRuleSetActive(AlarmRuleSetActiveIn documentIn, AlarmRuleSetActiveOut documentOut)
        {
            var rule = GetExternalRule(documentIn.AlarmRuleGuid);

            // IsActive false always maps to Disable; no other mode can be set here.
            rule.Mode = documentIn.IsActive ? MarshalAlarmRuleMode.Active : MarshalAlarmRuleMode.Disable;
            rule.SetEdited();
            IoCServiceHelper.AlarmRuleFacade.Save(rule);

            return documentOut;
        }

        private static MarshalAlarmRule GetExternalRule(Guid ruleGuid)
        {
            var rule = IoCServiceHelper.AlarmRuleFacade.GetByGuid(ruleGuid);
            // A missing rule and a rule with a non-external source both raise
            // AlarmRuleNotExistException, so non-external rules cannot be reached through this
            // class.
            if (rule == null || !(rule.Source is MarshalAlarmSourceExternal))
            {
                throw new AlarmRuleNotExistException();
            }

            return rule;
        }

        private static MarshalAlarmSourceExternal GetExternalSource(Guid ruleGuid, Guid externalEventGuid)
        {
            // The event Guid is checked before the rule lookup, so an empty event Guid fails even
            // when the rule Guid is unknown.
            if (externalEventGuid == Guid.Empty)
            {
                throw new AlarmRuleExternalEventGuidIsEmpty();
            }

            // The cast cannot fail here because GetExternalRule has already checked the source
            // type.
            return (MarshalAlarmSourceExternal)GetExternalRule(ruleGuid).Source;
        }
    }
}
