/*
 * Supplies per-field error text for IDataErrorInfo bindings and keeps an error flag per field.
 * IsEdited reads those flags. The IP and Port checks depend on each other, because a device
 * address is the IP and port pair and must be unique among the devices known to SystemPerimeters.
 */
using System.Linq;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.TaskClient.Perimeters;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices
{
    public partial class ConfigDeviceVm
    {
        /// <summary>
        /// Only Name, Login, IP and Port are validated. Any other column name yields null, meaning
        /// no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Name":
                        return ValidateName();
                    case "Login":
                        return ValidateLogin();
                    case "IP":
                        return ValidateIp();
                    case "Port":
                        return ValidatePort();
                }

                return null;
            }
        }

        public string Error
        {
            // There is no whole-object error; only per-field messages are produced.
            get { return null; }
        }

        private string ValidateName()
        {
            // The flag is set before the checks and cleared only after all of them pass, so any
            // early return leaves it set.
            _hasErrorName = true;
            if (string.IsNullOrEmpty(Name) || string.IsNullOrWhiteSpace(Name))
            {
                return Resources.FieldIsEmptyNotWhiteSpace;
            }

            if (!ValidateHelper.IsMatchAtLeastOneLetterOrNumber(Name))
            {
                return Resources.AtLeastOneLetterOrNumber;
            }

            _hasErrorName = false;

            return null;
        }

        private string ValidateLogin()
        {
            _hasErrorLogin = true;
            if (string.IsNullOrEmpty(Login) || string.IsNullOrWhiteSpace(Login))
            {
                return Resources.FieldIsEmptyNotWhiteSpace;
            }

            if (ValidateHelper.IsMatchInvalidSymbols(Login))
            {
                return Resources.ValidationErrorPattern;
            }

            if (!ValidateHelper.IsMatchAtLeastOneLetterOrNumber(Login))
            {
                return Resources.AtLeastOneLetterOrNumber;
            }

            _hasErrorLogin = false;
            return null;
        }

        private string ValidateIp()
        {
            _hasErrorIp = true;
            if (string.IsNullOrEmpty(IP) || string.IsNullOrWhiteSpace(IP))
            {
                return Resources.FieldIsEmptyNotWhiteSpace;
            }

            if (!ValidateHelper.IsMatchIp(IP))
            {
                return Resources.InvalidIpAddress;
            }

            // For example, if IP and port clash with another device and the user then changes the
            // port, ValidatePort passes and re-raises IP, so this check runs again and clears the
            // IP error.
            if (!IsUniqueAddress())
            {
                return Resources.DeviceAddressIsNotUnique;
            }


            _hasErrorIp = false;
            if (_hasErrorPort)
            {
                // The port error may have come from the same clash, so the binding is told to
                // re-query the port validation.
                RaisePropertyChanged("Port");
            }

            return null;
        }

        private string ValidatePort()
        {
            _hasErrorPort = true;
            if (!IsUniqueAddress())
            {
                return Resources.DeviceAddressIsNotUnique;
            }

            _hasErrorPort = false;
            if (_hasErrorIp)
            {
                RaisePropertyChanged("IP");
            }

            return null;
        }

        private bool IsUniqueAddress()
        {
            var listIpPort = SystemPerimeters.Instance.GetDevices();
            var device = listIpPort.FirstOrDefault(d => string.Equals(d.Ip, IP) && d.Port == Port);

            // A match that has the same name as the wrapped device is treated as that device
            // itself, so it is not a clash.
            return device == null || device.Name == _device.Name;
        }
    }
}
