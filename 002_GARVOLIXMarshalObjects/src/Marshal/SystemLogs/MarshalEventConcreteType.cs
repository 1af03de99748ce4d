using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.SystemLogs
{
    /// <summary>
    /// A concrete event type of the system log, with the format its message is made with.
    /// </summary>
    [Serializable]
    public class MarshalEventConcreteType : MarshalServerObject
    {
        public MarshalEventConcreteType(MarshalConfigServer server) : base(server) { }

        /// <summary>
        /// The number of the type in the database.
        /// </summary>
        public int Id { get; set; }

        public Guid EventSubtypeGuid { get; set; }

        public string Name { get; set; }

        public string MessageStringFormat { get; set; }
    }
}
