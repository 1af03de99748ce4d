/*
 * Reads setting values, either all of them in a light form or those of one template by Guid, and
 * saves one value, returning its Guid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig
{
    public interface IGroupTemplateSettingsValuesImp
    {
        List<MarshalSettingValue> GetAllLight();

        ICollection<MarshalSettingValue> GetTemplateValues(Guid templateGuid);

        Guid Save(MarshalSettingValue settingValue);
    }
}
