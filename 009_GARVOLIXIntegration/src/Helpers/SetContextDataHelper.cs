using System.Runtime.Remoting.Messaging;
using GARVOLIX.IntegrationSupport.Session;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.Integration.Helpers
{
    /// <summary>
    /// Вспомогательный класс для работы с контекстом
    /// </summary>
    public class SetContextDataHelper
    {
        private static readonly ISessionClient _sessionClient = SessionClient.Instance;

        /// <summary>
        /// Задает контекст по сессии
        /// </summary>
        /// <param name="session"></param>
        public static void Set(System.Guid session)
        {
            var login = _sessionClient.GetLogin(session);
            Set(login);
        }

        /// <summary>
        /// Задает контекст по логину
        /// </summary>
        /// <param name="login"></param>
        public static void Set(string login)
        {
            if (!string.IsNullOrEmpty(login))
            {
                // The login is passed as both the second and the third argument, with the local
                // machine name first.
                CallContext.SetData("CallContextData", new CallContextData(
                    System.Environment.MachineName, login, login));
            }
        }
    }
}
