using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.SystemLogs
{
    /// <summary>
    /// A system log record as shown to the user, with the names of its event type, subtype and
    /// general type.
    /// </summary>
    [Serializable]
    public class MarshalSystemLogView : MarshalServerObject
    {
        public MarshalSystemLogView(MarshalConfigServer server) : base(server) { }

        public DateTime Date { get; set; }

        public Guid EventConcreteTypeGuid { get; set; }

        public string GeneralName { get; set; }

        public string SubtypeName { get; set; }

        public string ConcreteName { get; set; }

        public string Username { get; set; }

        public string Message { get; set; }

        public string Device { get; set; }

        public string Channel { get; set; }
    }
}
