/*
 * Bindable device settings for the edit form. The address, port and login fields are editable,
 * while the type, serial, model and alarm port counts are read-only outside the class. IsEdited
 * compares the current values with the wrapped device, and GetDevice writes them back into it.
 * Changing IP or HttpPort rebuilds the web link shown on the "Перейти" button. The NavigateCommand
 * and SetIpNameCommand commands are created on first access.
 */
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices
{
    public partial class ConfigDeviceVm
    {
        /// <summary>
        ///     Название устройства
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        ///     IP адрес устройства
        /// </summary>
        public string IP
        {
            get { return _ip; }
            set
            {
                _ip = value;
                // The setter reads the new IP and the current HttpPort, so the link always pairs
                // the latest values of both.
                UpdateNavigateUri(IP, HttpPort);
                RaisePropertyChanged("IP");
            }
        }

        /// <summary>
        ///     Маска для IP адреса
        /// </summary>
        public string MaskIP
        {
            // The mask comes from the shared validator resources, so every device form uses the
            // same IP pattern.
            get { return MarshalObjects.Validator.ResourceValidate.PatternIp; }
        }

        /// <summary>
        ///     Порт устройства
        /// </summary>
        public int Port
        {
            get { return _port; }
            set
            {
                _port = value;
                RaisePropertyChanged("Port");
            }
        }

        /// <summary>
        ///     HTTP-порт устройства
        /// </summary>
        public int HttpPort
        {
            get { return _httpPort; }
            set
            {
                _httpPort = value;
                // Same rebuild as the IP setter, now with the new port.
                UpdateNavigateUri(IP, HttpPort);
                RaisePropertyChanged("HttpPort");
            }
        }

        /// <summary>
        ///     RTSP-порт устройства
        /// </summary>
        public int RtspPort
        {
            get { return _rtspPort; }
            set
            {
                _rtspPort = value;
                RaisePropertyChanged("RtspPort");
            }
        }

        /// <summary>
        ///     Маска для числа, задающего порт
        /// </summary>
        public string MaskPort
        {
            get { return MarshalObjects.Validator.ResourceValidate.PatternPort; }
        }

        /// <summary>
        ///     Имя пользователя для авторизации на устройстве
        /// </summary>
        public string Login
        {
            get { return _login; }
            set
            {
                _login = value;
                RaisePropertyChanged("Login");
            }
        }

        /// <summary>
        ///     Пароль пользователя для авторизации на устройстве
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        ///     Тип устройства
        /// </summary>
        public string Type
        {
            get { return _type; }
            // These device facts are filled only by the constructor from the wrapped device; the
            // form cannot change them.
            private set
            {
                _type = value;
                RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        ///     Серийный номер
        /// </summary>
        public string Serial
        {
            get { return _serial; }
            private set
            {
                _serial = value;
                RaisePropertyChanged("Serial");
            }
        }

        /// <summary>
        ///     Модель устройства
        /// </summary>
        public string Model
        {
            get { return _model; }
            private set
            {
                _model = value;
                RaisePropertyChanged("Model");
            }
        }

        /// <summary>
        ///     Количество входов тревог
        /// </summary>
        public int AlarmInPortNum
        {
            get { return _alarmInPortNum; }
            private set
            {
                _alarmInPortNum = value;
                RaisePropertyChanged("AlarmInPortNum");
            }
        }

        /// <summary>
        ///     Количество выходов тревог
        /// </summary>
        public int AlarmOutPortNum
        {
            get { return _alarmOutPortNum; }
            private set
            {
                _alarmOutPortNum = value;
                RaisePropertyChanged("AlarmOutPortNum");
            }
        }

        /// <summary>
        ///     Адрес, на который перенаправляется пользователь при нажатии кнопки "Перейти"
        /// </summary>
        public string WebNavigateUri
        {
            get { return _webNavigateUri; }
            private set
            {
                _webNavigateUri = value;
                RaisePropertyChanged("WebNavigateUri");
            }
        }

        /// <summary>
        ///     Текст на кнопке "Перейти"
        /// </summary>
        public string WebTextLink
        {
            get { return _webTextLink; }
            private set
            {
                _webTextLink = value;
                RaisePropertyChanged("WebTextLink");
            }
        }

        /// <summary>
        ///     Были ли редактированы данные устройства
        /// </summary>
        public bool IsEdited
        {
            get
            {
                // A null Name means the form has no loaded data yet, so nothing counts as edited.
                if (Name == null)
                {
                    return false;
                }

                // The error flags are set by the validation indexer. Any field that failed its
                // last validation blocks the edited state, so invalid input is never reported as a
                // change.
                if (_hasErrorName || _hasErrorIp || _hasErrorPort || _hasErrorLogin)
                {
                    return false;
                }

                // Password is checked on its own, outside the grouped comparison. For example,
                // with every other field unchanged and only the password changed, the first term
                // is false but the second is true, so the result is true.
                return !(string.Equals(_device.Name, Name) && string.Equals(_device.Ip, IP) &&
                         Equals(_device.HttpPort, HttpPort) && Equals(_device.RtspPort, RtspPort) &&
                         Equals(_device.Port, Port) && string.Equals(_device.Login, Login)) ||
                       !string.Equals(_device.Password, Password);
            }
        }

        /// <summary>
        ///     Устройство с отредактированными данными
        /// </summary>
        public Client.Device.clDevice GetDevice
        {
            get
            {
                // The edits are written into the same device object given to the constructor, and
                // that object is returned. After a read, every compared field matches, so IsEdited
                // returns false until a field changes again.
                _device.Name = Name;
                _device.Ip = IP;
                _device.Port = Port;
                _device.HttpPort = HttpPort;
                _device.RtspPort = RtspPort;
                _device.Login = Login;
                _device.Password = Password;
                return _device;
            }
        }

        /// <summary>
        ///     Команда для кнопки "Перейти"
        /// </summary>
        public DelegateCommand NavigateCommand
        {
            // The command is created on first read and reused afterwards, so bindings all share
            // one instance.
            get { return _navigateCommand ?? (_navigateCommand = new DelegateCommand(NavigateInternal)); }
        }

        /// <summary>
        ///     Команда для копирования значения из поля IP в поле Имя
        /// </summary>
        public DelegateCommand SetIpNameCommand
        {
            // Same lazy creation as NavigateCommand.
            get { return _setIpNameCommand ?? (_setIpNameCommand = new DelegateCommand(SetIpNameInternal)); }
        }
    }
}
