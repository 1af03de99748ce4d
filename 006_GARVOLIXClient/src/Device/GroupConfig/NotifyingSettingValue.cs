using System.ComponentModel;

namespace GARVOLIX.Client.Device.GroupConfig
{
    /// <summary>
    /// A template's setting value that tells its view when the value changes. It writes through to
    /// the value the template holds, so the template saves what is shown.
    /// </summary>
    public class NotifyingSettingValue : INotifyPropertyChanged
    {
        public NotifyingSettingValue(clSettingValue settingValue)
        {
            SettingValue = settingValue;
        }

        public clSettingValue SettingValue { get; private set; }

        public string Value
        {
            get { return SettingValue.Value; }
            set
            {
                if (SettingValue.Value == value)
                {
                    return;
                }

                SettingValue.Value = value;
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
