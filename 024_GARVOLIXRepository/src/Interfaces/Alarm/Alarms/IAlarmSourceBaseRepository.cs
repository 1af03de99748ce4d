/*
 * Adds two queries shared by alarm-source repositories, whose T must derive from
 * MarshalAlarmSourceBase: a single source per alarm GUID and a list computed from a given source.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Alarm.Alarms
{
    public interface IAlarmSourceBaseRepository<T> : IRepository<T> where T : MarshalAlarmSourceBase
    {
        T GetByAlarmGuid(Guid alarmId);

        List<T> GetTwiceSources(T mSource);
    }
}
