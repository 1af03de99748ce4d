using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    /// <summary>
    /// Export of recordings kept in devices' own archives.
    /// </summary>
    [Serializable]
    public class MarshalDevicePackInfo : MarshalPackInfoBase
    {
        private List<MarshalDeviceRecord> _records = new List<MarshalDeviceRecord>();

        public List<MarshalDeviceRecord> Records
        {
            get { return _records; }
            set { _records = value; }
        }

        /// <summary>
        /// The channels of the records, each once.
        /// </summary>
        public override IEnumerable<Guid> GetChannels()
        {
            return _records == null ? Enumerable.Empty<Guid>() : _records.Select(r => r.ChannelGuid).Distinct();
        }
    }
}
