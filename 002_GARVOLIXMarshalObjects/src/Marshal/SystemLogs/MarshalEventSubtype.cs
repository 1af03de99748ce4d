using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.SystemLogs
{
    /// <summary>
    /// The middle level of the system log's event types, with its concrete types.
    /// </summary>
    [Serializable]
    public class MarshalEventSubtype : MarshalServerObject
    {
        private List<MarshalEventConcreteType> _concreteTypes = new List<MarshalEventConcreteType>();

        public MarshalEventSubtype(MarshalConfigServer server) : base(server) { }

        public Guid EventGeneralTypeGuid { get; set; }

        public string Name { get; set; }

        public List<MarshalEventConcreteType> ConcreteTypes
        {
            get { return _concreteTypes; }
            set { _concreteTypes = value; }
        }
    }
}
