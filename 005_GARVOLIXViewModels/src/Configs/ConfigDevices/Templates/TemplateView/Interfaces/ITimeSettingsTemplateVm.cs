/*
 * Read-only view of a time-settings group template, with current date, time zone and NTP enabled,
 * server, port and interval held as setting values.
 */
using GARVOLIX.Client.Device.GroupConfig;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces
{
    public interface ITimeSettingsTemplateVm : IGroupTemplateVm
    {
        clSettingValue CurrentDate { get; }

        /// <summary>
        /// Unlike its neighbours, the current time is a NotifyingSettingValue.
        /// </summary>
        NotifyingSettingValue CurrentTime { get; }

        clSettingValue TimeZone { get; }

        bool IsShowingInfo { get; }

        bool IsClient { get; }

        clSettingValue NtpEnabledValue { get; }

        clSettingValue NtpServerValue { get; }

        clSettingValue NtpPortValue { get; }
        
        clSettingValue NtpIntervalValue { get; }
    }
}
