using System;

namespace GARVOLIX.IntegrationSupport.Session
{
    /// <summary>
    /// Информация о сессии
    /// </summary>
    public class SessionInfo
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public Guid Guid;

        /// <summary>
        /// Пользователь
        /// </summary>
        public string Login;
    }
}
