using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.SystemLogs
{
    /// <summary>
    /// The top level of the system log's event types, with its subtypes.
    /// </summary>
    [Serializable]
    public class MarshalEventGeneralType : MarshalServerObject
    {
        private List<MarshalEventSubtype> _subTypes = new List<MarshalEventSubtype>();

        public MarshalEventGeneralType(MarshalConfigServer server) : base(server) { }

        public string Name { get; set; }

        public List<MarshalEventSubtype> SubTypes
        {
            get { return _subTypes; }
            set { _subTypes = value; }
        }
    }
}
