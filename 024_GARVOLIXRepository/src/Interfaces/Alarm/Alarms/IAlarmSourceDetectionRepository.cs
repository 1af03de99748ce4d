/*
 * Narrows the alarm-source contract to detection sources, adding a list lookup by channel GUID and
 * a single-result security lookup for a channel.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Repository.Interfaces.Alarm.Alarms
{
    public interface IAlarmSourceDetectionRepository : IAlarmSourceBaseRepository<MarshalAlarmSourceDetection>
    {
        List<MarshalAlarmSourceDetection> GetByChannelGuid(Guid guid);

        MarshalAlarmSourceDetection GetSecurityByChannelGuid(Guid guid);
    }
}
