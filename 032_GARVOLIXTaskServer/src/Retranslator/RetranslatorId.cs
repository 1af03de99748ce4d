/*
 * Serializable key that identifies a retranslator by client IP and thread Guid, with value
 * equality over both fields.
 */
using System;

namespace GARVOLIX.TaskServer.Retranslator
{
    [Serializable]
    public class RetranslatorId
    {
        private readonly Guid _threadId;
        private readonly string _clientIp;
        public Guid ThreadId
        {
            get { return _threadId; }
        }
        public string ClientIp
        {
            get { return _clientIp; }
        }
        public RetranslatorId(string clientIp, Guid threadId)
        {
            _clientIp = clientIp;
            _threadId = threadId;
        }

        public override bool Equals(object obj)
        {
            var another = obj as RetranslatorId;

            if (another == null)
                return false;

            // Returns false for null or non-RetranslatorId arguments. The IPs are compared with
            // string ==, which is an ordinal, case-sensitive match.
            return _clientIp == another._clientIp && _threadId == another._threadId;
        }

        public override int GetHashCode()
        {
            // Combines the IP, Guid and runtime-type hashes with XOR, so equal IDs of the same
            // type hash alike.
            return _clientIp.GetHashCode() ^ _threadId.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
