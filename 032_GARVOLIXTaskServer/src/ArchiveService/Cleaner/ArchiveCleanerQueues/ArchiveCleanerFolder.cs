/*
 * One archive folder waiting for cleanup, keyed by its path, holding the most recent size
 * requested by each channel GUID. The constructor records the first channel's request, and later
 * requests from the same channel replace its value.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.ArchiveCleanerQueues
{
    public class ArchiveCleanerFolder
    {
        private readonly MarshalRecordFolder _recordFolder;

        public MarshalRecordFolder RecordFolder {
            get { return _recordFolder; }
        }

        public Dictionary<Guid, long> ChannelSize { get; private set; }

        public string Key {
            get { return _recordFolder.Path; }
        }

        public ArchiveCleanerFolder(MarshalRecordFolder recordFolder, Guid channelGuid, long size) {
            _recordFolder = recordFolder;
            ChannelSize = new Dictionary<Guid, long>();
            AddOrUpdate(channelGuid, size);
        }

        /// <summary>
        /// A repeat request overwrites rather than adds: channel A asking 100 and then 40 leaves
        /// 40, not 140.
        /// </summary>
        public void AddOrUpdate(Guid channelGuid, long size) {
            if (ChannelSize.ContainsKey (channelGuid)) {
                ChannelSize[channelGuid] = size;
            }
            else {
                ChannelSize.Add(channelGuid, size);
            }
        }
    }
}
