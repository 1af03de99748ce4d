/*
 * Default login and password pairs offered for devices, each tied to a config server. GetAll wraps
 * what the device facade returns, the properties raise change notifications for editing, and the
 * static Save converts the list back to MarshalDevicePassword and sends it in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Client.Wcf;

namespace GARVOLIX.Client.Device
{
    public class clDevicePassword : clConfigServerObject
    {
        private string _login;
        private string _password;

        public string Login
        {
            get { return _login; }
            set
            {
                // A null value is stored as an empty string. A new instance built from a server
                // alone still holds null until the property is set.
                _login = value ?? string.Empty;
                RaisePropertyChanged("Login");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value ?? string.Empty;
                RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Chains to the server constructor first, so Server is set before the state flags and
        /// credentials are copied. Setting the credentials through the properties also raises their
        /// notifications.
        /// </summary>
        public clDevicePassword(MarshalDevicePassword password):this(new clConfigServer(password.Server))
        {
            Guid = password.Guid;
            IsCreated = password.IsCreated;
            IsEdited = password.IsEdited;
            IsDeleted = password.IsDeleted;

            Login = password.Login;
            Password = password.Password;
        }

        public clDevicePassword(clConfigServer server)
        {
            Server = server;
        }

        public static List<clDevicePassword> GetAll()
        {
            var passwords = ProcessManager.GetDeviceFacade().GetDefaultPasswordForDevices();
            return passwords.Select(password => new clDevicePassword(password)).ToList();
        }

        /// <summary>
        /// Null entries are dropped before marshalling; a list of three with one null sends two
        /// passwords.
        /// </summary>
        public static void Save(List<clDevicePassword> passwords)
        {
            var newPasswords = passwords.FindAll(password => password != null);
            var mPasswords = newPasswords.Select(password => password.CreateMarshal()).ToList();
            ProcessManager.GetDeviceFacade().SaveDefaultPasswordForDevices(mPasswords);
        }

        private MarshalDevicePassword CreateMarshal()
        {
            var mPassword = new MarshalDevicePassword(GetMarshalServer())
                                {
                                    Guid = Guid,
                                    IsCreated = IsCreated,
                                    IsEdited = IsEdited,
                                    IsDeleted = IsDeleted,
                                    Login = Login,
                                    Password = Password, 
                                };
            return mPassword;
        }


        /// <summary>
        /// Returns true when any stored pair matches both login and password exactly. Both
        /// arguments must be non-null, since Equals is called on them.
        /// </summary>
        public static bool CheckUnique(string login, string password)
        {
            var passwords = ProcessManager.GetDeviceFacade().GetDefaultPasswordForDevices();
            return passwords.Any(loginPassword => login.Equals(loginPassword.Login) && password.Equals(loginPassword.Password));
        }
    }
}
