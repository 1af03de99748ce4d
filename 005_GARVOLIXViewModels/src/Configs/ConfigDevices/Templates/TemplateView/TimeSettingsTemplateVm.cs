using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView
{
    /// <summary>
    /// Time template: sets the device clock from the client ("CLIENT" action) or points it at an
    /// NTP server ("NTP" action).
    /// </summary>
    public class TimeSettingsTemplateVm : GroupTemplateVm, ITimeSettingsTemplateVm
    {
        private const string ClientAction = "CLIENT";

        private readonly clSettingValue _action;

        public TimeSettingsTemplateVm(clGroupTemplate template, bool forEdit, bool forCreate)
            : base(template, forEdit, forCreate)
        {
            _action = GetValueByAbbrv("TIME_ACTION");
            CurrentDate = GetValueByAbbrv("TIME_CUR_DATE");
            CurrentTime = new NotifyingSettingValue(GetValueByAbbrv("TIME_CUR_TIME"));
            TimeZone = GetValueByAbbrv("TIME_CUR_TZ");
            NtpEnabledValue = GetValueByAbbrv("TIME_NTP_ENABLED");
            NtpServerValue = GetValueByAbbrv("TIME_NTP_SERVER");
            NtpPortValue = GetValueByAbbrv("TIME_NTP_PORT");
            NtpIntervalValue = GetValueByAbbrv("TIME_NTP_INTERVAL");
        }

        public clSettingValue CurrentDate { get; private set; }

        public NotifyingSettingValue CurrentTime { get; private set; }

        public clSettingValue TimeZone { get; private set; }

        /// <summary>
        /// A template only shown (not edited or created) shows the values read from a device.
        /// </summary>
        public bool IsShowingInfo
        {
            get { return !IsEditor && !IsCreator; }
        }

        public bool IsClient
        {
            get { return _action.Value == ClientAction; }
        }

        public clSettingValue NtpEnabledValue { get; private set; }

        public clSettingValue NtpServerValue { get; private set; }

        public clSettingValue NtpPortValue { get; private set; }

        public clSettingValue NtpIntervalValue { get; private set; }
    }
}
