/*
 * Declares the input-source alarm logic: lookups by device, optionally narrowed to one input
 * number, and deletion of the alarm rules bound to a device's inputs.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules
{
    public interface IAlarmSourceInputImp: IAlarmSourceBaseImp<MarshalAlarmSourceInput>
    {
        List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid guid, int input);
        List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid deviceGuid);
        void RemoveLinkedAlarmRulesForDevice(Guid deviceGuid, int keepedInputs = 0);
    }
}
