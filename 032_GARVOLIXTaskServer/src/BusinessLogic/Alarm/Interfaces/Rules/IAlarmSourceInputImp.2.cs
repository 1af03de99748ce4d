using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules
{
    /// <summary>
    /// Alarm sources that come from device inputs, identified by device and input number.
    /// </summary>
    interface IAlarmSourceInputImp : IAlarmSourceBaseImp<MarshalAlarmSourceInput>
    {
        List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid guid, int input);
        List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid deviceGuid);

        /// <summary>
        /// keepedInputs defaults to 0.
        /// </summary>
        void RemoveLinkedAlarmRulesForDevice(Guid deviceGuid, int keepedInputs=0);
    }
}
