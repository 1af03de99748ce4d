using System;
using GARVOLIX.IntegrationSupport.Holders;
using GARVOLIX.MarshalObjects.Marshal.Security;


namespace GARVOLIX.IntegrationSupport.Session
{
    /// <summary>
    /// Интерфейс обработки сессий
    /// </summary>
    public interface ISessionClient
    {
        /// <summary>
        /// Создать сессию
        /// </summary>
        /// <param name="sessionGuid">Идентификатор сессии</param>
        /// <param name="login">Пользователь</param>
        void Create(Guid sessionGuid, string login);

        /// <summary>
        /// Проверить наличие сессии
        /// </summary>
        /// <param name="sessionGuid"> Идентификатор сессии</param>
        /// <returns>true - сессия существует</returns>
        bool HasSession(Guid sessionGuid);

        /// <summary>
        /// Удалить сессию
        /// </summary>
        /// <param name="sessionGuid">Идентификатор сессии</param>
        void Remove(Guid sessionGuid);

        /// <summary>
        /// Обновить сессию
        /// </summary>
        /// <param name="guid">Идентификатор сессии</param>
        void KeepAlive(Guid guid);

        /// <summary>
        /// Получить пользователя
        /// </summary>
        /// <param name="sessionGuid">Идентификатор сессии</param>
        /// <returns>Пользователь</returns>
        string GetLogin(Guid sessionGuid);

        /// <summary>
        /// Throws when the session is unknown or its login is empty; otherwise returns what the
        /// user facade finds for that login.
        /// </summary>
        MarshalUser GetUser(Guid sessionGuid);
    }
}
