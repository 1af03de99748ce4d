/*
 * Decides whether a login and password pair is valid by looking the user up through the user
 * facade and then asking that facade to check the password.
 */
using System;

namespace GARVOLIX.IntegrationSupport.Helpers
{
    public class AutorizationHelper
    {
        #region Methods
        public static bool CheckUser(string login, string password)
        {
            if (String.IsNullOrEmpty(login))
            {
                return false;
            }
            // Any exception from the lookup or the password check counts as a failed login.
            try
            {
                var user = IoCServiceHelper.UserFacade.GetByLogin(login);
                if (user == null)
                {
                    return false;
                }
                return IoCServiceHelper.UserFacade.CheckPassword(user.Guid, password);
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
