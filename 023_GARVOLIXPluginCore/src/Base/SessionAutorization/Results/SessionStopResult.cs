/*
 * Serializable result of stopping a session: the task outcome plus the session id and key it
 * concerned.
 */
using System;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.SessionAutorization.Results
{
    [Serializable]
    public sealed class SessionStopResult<T> : BaseTaskResult, ISessionStopResult<T>
    {
        public T SessionId { get; private set; }

        public ISessionKey SessionKey { get; private set; } 
        public SessionStopResult(T sessionId, ISessionKey sessionKey, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            SessionId = sessionId;
            SessionKey = sessionKey;
        }
    }
}
