using System;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.IntegrationSupport.Holders;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.IntegrationSupport.Session
{
    /// <summary>
    /// Клиент для работы с сессиями
    /// </summary>
    public sealed class SessionClient : ISessionClient
    {
        /// <summary>
        /// One shared instance over the shared SessionHolder, so every caller sees the same
        /// sessions.
        /// </summary>
        public static readonly ISessionClient Instance = new SessionClient();

        private readonly SessionHolder _sessions = SessionHolder.Instance;

        private SessionClient() { }

        /// <summary>
        /// Создать сессию
        /// </summary>
        /// <param name="guid">Идентификатор сессии</param>
        /// <param name="login">Пользователь</param>
        public void Create(Guid guid, string login)
        {
            var session = new SessionInfo
            {
                Guid = guid,
                Login = login
            };

            // When the timer fires it removes the session through Remove, which also stops the
            // timer.
            var timer = new TimerSession(session.Guid, ()=> Remove(guid));
            
            timer.Start();
            // The timer is started before the session is stored, so the holder must allow removing
            // a guid that was never added.
            _sessions.AddSession(session, timer);
        }

        /// <summary>
        /// Обновляет сессию, заменяя таймер сессии
        /// </summary>
        /// <param name="guid">Идентификатор сессии</param>
        public void KeepAlive(Guid guid)
        {
            var session = _sessions.GetSession(guid);

            if (session == null)
            { 
                return;
            }

            string login = session.Login;

            // The old timer is stopped, so it cannot remove the renewed session; a new session
            // with a new timer takes its place under the same guid.
            _sessions.GetTimer(guid).Stop();
            _sessions.RemoveSession(session);

            // The login is kept and the expiry period starts over. An unknown guid is ignored and
            // no session is created.
            Create(guid, login);
        }

        /// <summary>
        /// Проверить наличие сессии
        /// </summary>
        /// <param name="guid">Идентификатор сессии</param>
        /// <returns>true - сессия существует</returns>
        public bool HasSession(Guid guid)
        {
            return _sessions.GetSession(guid) != null;
        }

        /// <summary>
        /// Удалить сессию
        /// </summary>
        /// <param name="guid">Идентификатор сессии</param>
        public void Remove(Guid guid)
        {
            var session = _sessions.GetSession(guid);

            if (session != null)
            {
                // Assumes the holder keeps a timer for every stored session; the timer is stopped
                // so it cannot call Remove again.
                _sessions.GetTimer(guid).Stop();

                _sessions.RemoveSession(session);
            }
        }
        
        /// <summary>
        /// Получить Login по идентификатору сессии
        /// </summary>
        /// <param name="sessionGuid">Идентификатор сессии</param>
        /// <returns>Login</returns>
        public string GetLogin(Guid sessionGuid)
        {
            var session = _sessions.GetSession(sessionGuid);

            if (session == null)
            { 
                // Unknown session gives an empty login, not null; GetUser treats this as no user.
                return string.Empty;
            }

            return session.Login;
        }

        public MarshalUser GetUser(Guid sessionGuid)
        {
            if (!HasSession(sessionGuid))
            {
                // An unknown session and an empty login give two different messages.
                throw new Exception(Resource.SessionClient_NotHasSession);
            }

            var login = GetLogin(sessionGuid);

            if (String.IsNullOrEmpty(login))
            {
                throw new Exception(String.Format(Resource.SessionClient_NotFindUser, sessionGuid));
            }

            return IoCServiceHelper.UserFacade.GetByLogin(login);
        }
    }
}
