/*
 * Keeps open sessions in the inherited _collection and a second pool of sessions set aside for
 * removal in _removed, each stamped with the time it was moved there. AddOpenedToRemoveSession
 * moves a session from open to the pool and FromRemovedToOpenedSession moves it back. Both moves
 * lock on _removed so they cannot interleave with each other. Lookups scan entries with Equals
 * instead of hashing, and the query methods return ToList snapshots rather than live views.
 * GetRemovedSessions lets a caller find pooled sessions that have been there longer than a given
 * span.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PluginCore.Generics;
using GARVOLIX.PluginCore.Info;
namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    public abstract class BaseSessionHolder<TS, TSID> : GenericSimpleHolder<ISessionKey, TS>, IBaseSessionHolder<TS, TSID> 
        where TS : IBaseSessionAutorization<TSID>
    {
        /// <summary>
        /// Removal pool, keyed by a private wrapper that records when the session was moved here
        /// alongside its ISessionKey.
        /// </summary>
        private readonly ConcurrentDictionary<PrepareForRemoveSession, TS> _removed = new ConcurrentDictionary<PrepareForRemoveSession, TS>();

        protected BaseSessionHolder() : base(true)
        {
        }

        #region Public methods

        public IEnumerable<TS> GetAll()
        {
            return _collection.Values;
        }

        public TS GetByKey(ISessionKey sessionKey)
        {
            // A linear scan with Equals finds any ISessionKey implementation that equals a stored
            // key. The anonymous projection means a miss comes back as null, even when TS is a
            // value type.
            var sessionPair = _collection.Where(pair => pair.Key.Equals(sessionKey)).Select(pair => new { pair.Key,pair.Value }).FirstOrDefault();
            
            return sessionPair == null ? default(TS) : sessionPair.Value;
        }

        public TS GetRemovedByKey(ISessionKey sessionKey)
        {
            var prepareKey = new PrepareForRemoveSession(sessionKey);
            // The probe is wrapped so that PrepareForRemoveSession.Equals compares the two inner
            // keys and ignores the removal time.
            var sessionPair = _removed.Where(pair => pair.Key.Equals(prepareKey)).Select(pair => new { pair.Key, pair.Value }).FirstOrDefault();

            return sessionPair == null ? default(TS) : sessionPair.Value;
        }

        public IEnumerable<ISessionKey> GetKeysBySessionId(TSID sessionId)
        {
            // Collects keys of sessions whose Contains accepts the id; ToList makes the result a
            // snapshot.
            return _collection.Where(pair => pair.Value.Contains(sessionId)).Select(pair => pair.Key).ToList();
        }

        public IEnumerable<ISessionKey> GetKeysByParams(DeviceInfo deviceInfo)
        {
            // Matches on the key the session itself carries, not on the dictionary key.
            return _collection.Where(pair => pair.Value.SessionKey.DeviceInfo.Equals(deviceInfo))
                .Select(pair => pair.Key).ToList();
            
        }

        public IEnumerable<ISessionKey> GetKeysByParams(DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            // Static Equals treats two null StreamInfo values as equal, so a null streamInfo
            // matches sessions that have no stream.
            return _collection.Where(pair => pair.Value.SessionKey.DeviceInfo.Equals(deviceInfo) && Equals(pair.Value.SessionKey.StreamInfo, streamInfo))
                .Select(pair => pair.Key).ToList();
        }

        public IEnumerable<ISessionKey> GetRemovedKeysBySessionId(TSID sessionId)
        {
            // Returns the inner ISessionKey, not the wrapper, so callers never see the private
            // type.
            return _removed.Where(pair => pair.Value.Contains(sessionId)).Select(pair => pair.Key.SessionKey).ToList();
        }

        public IEnumerable<ISessionKey> GetRemovedKeysByParams(DeviceInfo deviceInfo)
        {
            return _removed.Where(pair => pair.Value.SessionKey.DeviceInfo.Equals(deviceInfo))
                .Select(pair => pair.Key.SessionKey).ToList();
        }

        public IEnumerable<ISessionKey> GetRemovedKeysByParams(DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            return _removed.Where(pair => pair.Value.SessionKey.DeviceInfo.Equals(deviceInfo) && Equals(pair.Value.SessionKey.StreamInfo, streamInfo))
                .Select(pair => pair.Key.SessionKey).ToList();
        }

        public void AddOrUpdate(ISessionKey sessionKey, TS value)
        {
            // The existing equal key is removed first so that the entry ends up stored under the
            // caller's key instance.
            var key = _collection.Keys.FirstOrDefault(k => k.Equals(sessionKey));
            if (key != null)
                Remove(key);

            SetValue(sessionKey, value);
        }

        public void RemoveByKey(ISessionKey sessionKey)
        {
            var key = _collection.Keys.FirstOrDefault(k => k.Equals(sessionKey));
            if (key != null)
                Remove(key);

            // Also drops any pooled copy, so after this call the key is in neither store.
            var removeKey = GetPrepareForRemoveSession(sessionKey);
            if (removeKey != null)
            {
                TS session;
                _removed.TryRemove(removeKey, out session);
            }
        }
        
        public TS FromRemovedToOpenedSession(ISessionKey sessionKey)
        {
            lock (_removed)
            {
                // Found through the wrapper's Equals, which accepts a bare ISessionKey.
                var sessionPair = GetPrepareForRemoveSession(sessionKey);
                if (sessionPair != null)
                {
                    TS session;
                    _removed.TryRemove(sessionPair, out session);
                    // The session is stored again under the caller's key, and its removal
                    // timestamp is discarded.
                    SetValue(sessionKey,session);
                    return session;
                }
                return default(TS);
            }

        }

        public void AddOpenedToRemoveSession(ISessionKey sessionKey)
        {
            lock (_removed)
            {
                var openedSession = GetByKey(sessionKey);
                if (openedSession != null)
                {
                    // RemoveByKey clears both the open entry and any older pooled entry, so the
                    // new wrapper below restarts the removal time.
                    RemoveByKey(sessionKey);
                    _removed.AddOrUpdate(new PrepareForRemoveSession(sessionKey), key => openedSession, (session, s) => openedSession);
                }
            }
        }

        public IEnumerable<TS> GetRemovedSessions(TimeSpan second)
        {
            // The comparison is strictly greater: with a 30 second span, a session removed 45
            // seconds ago is returned and one removed exactly 30 seconds ago is not.
            return _removed.Where(pair => (DateTime.Now - pair.Key.DateRemoved).TotalSeconds > second.TotalSeconds).Select(pair => pair.Value).ToList();
        }
        #endregion

        private PrepareForRemoveSession GetPrepareForRemoveSession(ISessionKey sessionKey)
        {
            // key.Equals(sessionKey) depends on the wrapper accepting an ISessionKey argument.
            return _removed.Keys.FirstOrDefault(key => key.Equals(sessionKey));
        } 
        /// <summary>
        /// Pool key whose DateRemoved is fixed at construction, so each move into the pool gets a
        /// fresh time.
        /// </summary>
        private class PrepareForRemoveSession
        {
            public ISessionKey SessionKey { get; protected set; }

            public DateTime DateRemoved { get; protected set; } 
         
            public PrepareForRemoveSession(ISessionKey sessionKey)
            {
                SessionKey = sessionKey;
                DateRemoved = DateTime.Now;
            }

            /// <summary>
            /// Equal to a bare ISessionKey or to another wrapper holding an equal key; the removal
            /// time plays no part.
            /// </summary>
            public override bool Equals(object obj)
            {
                var key = obj as ISessionKey;
                if (key != null)
                    return key.Equals(SessionKey);

                var session = obj as PrepareForRemoveSession;
                return session != null && session.SessionKey != null && session.SessionKey.Equals(SessionKey);
            }

            public override int GetHashCode()
            {
                // The hash depends only on the inner key, which matches Equals ignoring
                // DateRemoved.
                return SessionKey.GetHashCode() ^ GetType().GetHashCode();
            }
        }
    }
}
