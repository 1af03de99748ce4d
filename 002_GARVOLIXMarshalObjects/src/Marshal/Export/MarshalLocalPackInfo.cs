using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    /// <summary>
    /// Export of archive events recorded on a server.
    /// </summary>
    [Serializable]
    public class MarshalLocalPackInfo : MarshalPackInfoBase
    {
        private List<MarshalArchiveEvent> _archiveEvents = new List<MarshalArchiveEvent>();

        public List<MarshalArchiveEvent> ArchiveEvents
        {
            get { return _archiveEvents; }
            set { _archiveEvents = value; }
        }

        /// <summary>
        /// The channels of the events, each once.
        /// </summary>
        public override IEnumerable<Guid> GetChannels()
        {
            return _archiveEvents == null ? Enumerable.Empty<Guid>() : _archiveEvents.Select(e => e.ChannelGuid).Distinct();
        }
    }
}
