/*
 * Internal template view-model that pairs a maintenance day setting value with a time string.
 */
using GARVOLIX.Client.Device.GroupConfig;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces
{
    interface IMaintenanceSettingsTemplateVm : IGroupTemplateVm
    {
        clSettingValue Day { get; set; }
        string Time { get; set; }
    }
}
