/*
 * Serializable result of starting a session, carrying the vendor id, session key and session id on
 * top of the task outcome.
 */
using System;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.SessionAutorization.Results
{
    [Serializable]
    public sealed class SessionStartResult<T>: BaseTaskResult, ISessionStartResult<T>
    {
        public int VendorId { get; private set; }
        public ISessionKey SessionKey { get; private set; }
        public T SessionId { get; private set; }

        public SessionStartResult(int vendorId, ISessionKey sessionKey, T sessionId, TaskExecuteResult executeResult):base(executeResult)
        {
            VendorId = vendorId;
            SessionKey = sessionKey;
            SessionId = sessionId;
        }

        /// <summary>
        /// For when no session id exists: SessionId becomes default(T), such as 0 for int or null
        /// for a reference type.
        /// </summary>
        public SessionStartResult(int vendorId, ISessionKey sessionKey, TaskExecuteResult executeResult)
            : this(vendorId, sessionKey, default(T), executeResult)
        {
        }
    }
}
