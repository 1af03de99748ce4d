/*
 * Identifiers for the application's settings tabs, marked Serializable so a value can be stored or
 * passed through serialization.
 */
using System;

namespace GARVOLIX.ViewModels.AppMenuItems
{
    [Serializable]
    public enum AppSettingTabs
    {
        AddDeviceVm,
        ConfigDevicesVm,
        AccountsVm,
        ArchiveSystemSettingsControlVm,
        ConfigAlarmRuleSettingsVm,
        SchedulesViewModel,
        ConfigSystemVm,
        ConfigWindowsVm,
        ConfigSyncVm,
        ConfigClientVm
    }
}
