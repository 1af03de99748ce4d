/*
 * Keeps one shared map from each session's info to its session timer, so sessions and timers can
 * be looked up by session guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.IntegrationSupport.Session;
using GARVOLIX.Utils.Generics;

namespace GARVOLIX.IntegrationSupport.Holders
{
    public class SessionHolder : GenericSimpleHolder<SessionInfo, TimerSession>
    {
        public static readonly SessionHolder Instance = new SessionHolder();

        public IEnumerable<KeyValuePair<SessionInfo, TimerSession>> EnumerableCollection { get { return _collection; } }

        private SessionHolder()
            : base(false)
        {

        }
        
        /// <summary>
        /// Empties the map directly, bypassing the base class's Remove.
        /// </summary>
        public void Clear()
        {
            _collection.Clear();
        }

        public void AddSession(SessionInfo sessionInfo, TimerSession timerSession)
        {
            SetValue(sessionInfo, timerSession);
        }

        public SessionInfo GetSession(Guid guid)
        {
            // Returns the first session whose Guid matches, or null; the scan is linear over all
            // keys.
            return _collection.Keys.Where(sInfo => sInfo.Guid == guid).FirstOrDefault();
        }

        /// <summary>
        /// Repeats the same guid search, then returns that session's timer, or null when no session
        /// has the guid.
        /// </summary>
        public TimerSession GetTimer(Guid guid)
        {
            SessionInfo sessionInfo = _collection.Keys.Where(sInfo => sInfo.Guid == guid).FirstOrDefault();
            return sessionInfo != null ? GetValue(sessionInfo) : null;
        }

        public void RemoveSession(SessionInfo sessionInfo)
        {
            Remove(sessionInfo);
        }
    }
}
