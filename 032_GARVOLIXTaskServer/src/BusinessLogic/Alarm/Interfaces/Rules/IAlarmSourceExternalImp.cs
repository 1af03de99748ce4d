/*
 * Declares the logic for external alarm sources, adding a lookup of external sources by a user
 * Guid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules
{
    public interface IAlarmSourceExternalImp : IAlarmSourceBaseImp<MarshalAlarmSourceExternal>
    {
        List<MarshalAlarmSourceExternal> GetByUserGuid(Guid guid);
    }
}
