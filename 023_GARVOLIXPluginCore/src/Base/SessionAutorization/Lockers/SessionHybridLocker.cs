/*
 * Builds locker keys for sessions: SessionHybridLocker hands BaseHybridLocker a SessionLockerKey
 * made from the session key, with the start flag always false. Two locker keys match only when
 * both the session key and the flag match.
 */
using System.Threading;
using GARVOLIX.PluginCore.Base.Lockers;

namespace GARVOLIX.PluginCore.Base.SessionAutorization.Lockers
{
    class SessionHybridLocker : BaseHybridLocker<SessionLockerKey>
    {
        public SessionHybridLocker(ISessionKey key, CancellationToken token, bool isEnter = false) : base(new SessionLockerKey(key, false), token, isEnter)
        {
        }
    }

    class SessionLockerKey : ILockerKey
    {
        private readonly ISessionKey _key;
        private readonly bool _isStartSession;

        public SessionLockerKey(ISessionKey key, bool isStartSession)
        {
            // Rejecting a null key here lets Equals and GetHashCode dereference _key without
            // further checks.
            GARVOLIX.PluginCore.Helpers.ExceptionHelper.ThrowIfArgumentIsNull(key, "SessionLockerKey key is null");
            _key = key;
            _isStartSession = isStartSession;
        }

        public override bool Equals(object key)
        {
            var sessionLockerKey = key as SessionLockerKey;
            if (sessionLockerKey == null)
                return false;
            return _key.Equals(sessionLockerKey._key) && _isStartSession == sessionLockerKey._isStartSession;
        }

        /// <summary>
        /// The explicit interface version applies the same rule as the override above.
        /// </summary>
        bool ILockerKey.Equals(object key)
        {
            var sessionLockerKey = key as SessionLockerKey;
            if (sessionLockerKey == null)
                return false;
            return _key.Equals(sessionLockerKey._key) && _isStartSession == sessionLockerKey._isStartSession;
        }

        public override int GetHashCode()
        {
            // Only the session key feeds the hash, so keys that differ only in the flag share a
            // hash but still compare unequal.
            return _key.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
