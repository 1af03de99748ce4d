/*
 * Exposes a device template's maintenance day and time settings for binding. Both are looked up by
 * abbreviation among the template's values when the view model is built.
 */
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView
{
    /// <summary>
    /// Maintenance template: the day and time of the device's scheduled restart.
    /// </summary>
    public class MaintenanceSettingsTemplateVm : GroupTemplateVm, IMaintenanceSettingsTemplateVm
    {
        /// <summary>
        /// Both fields hold the setting objects found at construction. Day can swap _day for
        /// another object, while _time stays the same object and only its Value changes.
        /// </summary>
        private clSettingValue _day;
        private readonly clSettingValue _time;

        public MaintenanceSettingsTemplateVm(clGroupTemplate template, bool forEdit, bool forCreate)
            : base(template, forEdit, forCreate)
        {
            _day = GetValueByAbbrv("MAINTENANCE_DAY");
            _time = GetValueByAbbrv("MAINTENANCE_TIME");
        }

        public clSettingValue Day
        {
            get { return _day; }
            set
            {
                _day = value;
                RaisePropertyChanged("Day");
                RaisePropertyChanged("CanCreate");
            }
        }

        /// <summary>
        /// The time is held as text, as the template stores it.
        /// </summary>
        public string Time
        {
            get { return _time.Value; }
            set
            {
                // On the first edit, the time setting is added to Values if it is not there yet.
                // The Contains check stops repeated edits from adding it twice.
                _time.Value = value;
                if (!Values.Contains(_time))
                {
                    Values.Add(_time);
                }
                RaisePropertyChanged("Time");
                RaisePropertyChanged("CanCreate");
            }
        }
    }
}
