/*
 * Specializes the alarm source store for detection sources with two per-channel lookups, one
 * returning a list and one a single source, plus removal of linked rules per channel.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules
{
    interface IAlarmSourceDetectionImp : IAlarmSourceBaseImp<MarshalAlarmSourceDetection>
    {
        List<MarshalAlarmSourceDetection> GetByChannelGuid(Guid guid);

         MarshalAlarmSourceDetection GetSecurityByChannelGuid(Guid guid);

         void RemoveLinkedAlarmRulesForChannel(Guid channelGuid);
    }
}
