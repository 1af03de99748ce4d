using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules
{
    /// <summary>
    /// Alarm sources that are raised externally and are looked up by user.
    /// </summary>
    interface IAlarmSourceExternalImp : IAlarmSourceBaseImp<MarshalAlarmSourceExternal>
    {
        List<MarshalAlarmSourceExternal> GetByUserGuid(Guid guid);
    }
}
