/*
 * Narrows the alarm-source contract to external sources and adds a list lookup of those sources by
 * user GUID.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Repository.Interfaces.Alarm.Alarms
{
    public interface IAlarmSourceExternalRepository : IAlarmSourceBaseRepository<MarshalAlarmSourceExternal>
    {
        List<MarshalAlarmSourceExternal> GetByUserGuid(Guid guid);
    }
}
