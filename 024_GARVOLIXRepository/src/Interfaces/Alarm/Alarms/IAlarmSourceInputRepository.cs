/*
 * Narrows the alarm-source contract to input sources, found by device either as one result for an
 * alarm number or as lists, optionally narrowed by an input number.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Repository.Interfaces.Alarm.Alarms
{
    public interface IAlarmSourceInputRepository : IAlarmSourceBaseRepository<MarshalAlarmSourceInput>
    {
        MarshalAlarmSourceInput GetByDevice(Guid deviceId, long alarmNumber);

        List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid guid, int input);

        List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid deviceGuid);        
    }
}
