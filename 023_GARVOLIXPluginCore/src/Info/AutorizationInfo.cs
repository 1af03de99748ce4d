/*
 * Holds a device's login and password and compares instances by value, ignoring case in both
 * strings.
 */
using System;


namespace GARVOLIX.PluginCore.Info
{
    /// <summary>
    /// Данные для авторизации
    /// </summary>
    [Serializable]
    public class AutorizationInfo
    {
        /// <summary>
        /// Логин пользователя.
        /// </summary>
        public string Login { get; private set; }

        /// <summary>
        /// Пароль пользователя.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Данные для авторизации
        /// </summary>
        /// <param name="login">Логин пользователя</param>
        /// <param name="password">Пароль пользователя</param>
        public AutorizationInfo(string login, string password)
        {
            Login = login;
            // A null password becomes an empty string, so Equals, GetHashCode and ToString can
            // call members on Password without a null check.
            Password = password ?? "";
        }

        public override bool Equals(object obj)
        {
            var o = obj as AutorizationInfo;
            if (o == null)
            {
                return false;
            }

            // Login and password both match case-insensitively, so "Admin"/"Pass" equals
            // "admin"/"pass".
            return Login.Equals(o.Login, StringComparison.OrdinalIgnoreCase) &&
                   Password.Equals(o.Password, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Login.GetHashCode() ^ Password.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string ToString()
        {
            // The resource format string receives Login as argument 0 and Password as argument 1.
            return string.Format(PluginCoreResources.LoginPassword, Login, Password);
        }
    }
}
