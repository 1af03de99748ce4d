using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings
{
    /// <summary>
    /// Which streams a client may open in surveillance cells, and from how many open cells the
    /// additional stream is used instead of the main one.
    /// </summary>
    [Serializable]
    public class MarshalStreamsSettings : MarshalServerObject
    {
        public MarshalStreamsSettings(MarshalConfigServer server) : base(server) { }

        public bool SelectMainStream { get; set; }

        public bool SelectAdditionalStream { get; set; }

        public int NumberOpenCells { get; set; }
    }
}
