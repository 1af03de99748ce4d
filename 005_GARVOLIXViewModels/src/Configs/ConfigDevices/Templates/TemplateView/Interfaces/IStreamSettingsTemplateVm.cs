/*
 * Group template view-model that splits its setting values into read-only main-stream and
 * secondary-stream sequences.
 */
using System.Collections.Generic;
using GARVOLIX.Client.Device.GroupConfig;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces
{
    public interface IStreamSettingsTemplateVm : IGroupTemplateVm
    {
        IEnumerable<clSettingValue> MainStreamValues { get; }

        IEnumerable<clSettingValue> SecondaryStreamValues { get; }
    }
}
