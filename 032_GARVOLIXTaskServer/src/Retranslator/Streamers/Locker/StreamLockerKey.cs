/*
 * A locker key that identifies a retranslator stream by the ThreadId of its RetranslatorId alone.
 * Keys built from different RetranslatorId objects with the same ThreadId are equal.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Locker
{
    internal class StreamLockerKey : GARVOLIX.PluginCore.Base.Lockers.ILockerKey
    {
        private readonly RetranslatorId _retranslatorId;

        public StreamLockerKey(RetranslatorId retranslatorId)
        {
            this._retranslatorId = retranslatorId;
        }

        public override bool Equals(object key)
        {
            var other = key as StreamLockerKey;
            if (other == null)
            {
                return false;
            }
            return _retranslatorId.ThreadId == other._retranslatorId.ThreadId;
        }

        /// <summary>
        /// The explicit interface method repeats the same ThreadId comparison. Calls through
        /// ILockerKey and through object.Equals give the same answer.
        /// </summary>
        bool PluginCore.Base.Lockers.ILockerKey.Equals(object key)
        {
            var other = key as StreamLockerKey;
            if (other == null)
            {
                return false;
            }
            return _retranslatorId.ThreadId == other._retranslatorId.ThreadId;
        }

        public override int GetHashCode()
        {
            // The hash is built from ThreadId only, so keys that are equal also have equal hashes.
            return _retranslatorId.ThreadId.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
