using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.SystemLogs
{
    /// <summary>
    /// A record of the system log: what happened, when, to which device and channel, by whom.
    /// Device and channel are kept as the names they had at the time.
    /// </summary>
    [Serializable]
    public class MarshalSystemLog : MarshalServerObject
    {
        public MarshalSystemLog(MarshalConfigServer server) : base(server) { }

        public DateTime Date { get; set; }

        public Guid EventConcreteTypeGuid { get; set; }

        public string Username { get; set; }

        public string Message { get; set; }

        public string Device { get; set; }

        public string Channel { get; set; }
    }
}
