using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;

namespace GARVOLIX.Client.Security
{
    /// <summary>
    /// Logging in to a server of the configuration system.
    /// </summary>
    public static class clAuthorizationManager
    {
        /// <summary>
        /// Whether the server accepts the login and password.
        /// </summary>
        public static bool Login(clConfigServer server, string login, string password)
        {
            return ProcessManager.GetAuthorizationManagerFacade(server).Login(login, password);
        }
    }
}
