/*
 * Declares a generic store for alarm sources constrained to MarshalAlarmSourceBase: fetch by Guid,
 * by alarm id or all, save returning a Guid, and GetTwiceSources for one source.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules
{
    public interface IAlarmSourceBaseImp<T>
        where T : MarshalAlarmSourceBase
    {
        T GetByGuid(Guid id);
        System.Collections.Generic.List<T> GetAll();
        Guid Save(T source);
        T GetByAlarmId(Guid alarmId);
        System.Collections.Generic.List<T> GetTwiceSources(T mSource);
    }
}
