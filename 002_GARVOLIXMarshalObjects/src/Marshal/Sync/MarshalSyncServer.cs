/*
 * Serializable sync state of one server: last update time, command count and first error text.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Sync
{
    [Serializable]
    public class MarshalSyncServer : MarshalObject
    {
        public String ServerId { get; set; }
        public DateTime LastDateUpdate { get; set; }
        public int CountCommands { get; set; }
        public String FirstError { get; set; }
    }
}
