/*
 * Reads one group setting by Guid, either alone or together with its possible values.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig
{
    public interface IGroupSettingsImp
    {
        MarshalSetting GetByGuid(Guid settingGuid);

        MarshalSetting GetWithPossibleValues(Guid settingGuid);
    }
}
