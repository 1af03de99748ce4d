/*
 * A process-wide holder of folders waiting for cleanup, keyed by folder path and stored in the
 * inherited _collection. AddOrUpdate inserts a new folder or, when the path is already present,
 * merges only the given channel's size into the existing entry. Dequeue takes out a single entry
 * and DequeueAll empties the holder. All three work under the same lock, so a folder is handed to
 * only one caller.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.ArchiveCleanerQueues
{
    public class ArchiveCleanerFolders : GenericSimpleHolder<string, ArchiveCleanerFolder>, IArchiveCleanerFolders
    {
        private readonly object _lockObject = new object();
        public static readonly ArchiveCleanerFolders Instance = new ArchiveCleanerFolders();

        protected ArchiveCleanerFolders() : base(false, true) { }

        #region Methods
        public void AddOrUpdate(ArchiveCleanerFolder folder, System.Guid channelGuid, long size) {
            lock (_lockObject) {
                // When the path is already held, the passed folder object is discarded; only
                // channelGuid and size are merged, so other channels in its dictionary are not
                // copied.
                if (!_collection.ContainsKey(folder.Key)) {
                    _collection.Add(folder.Key, folder);
                }
                else {
                    _collection[folder.Key].AddOrUpdate(channelGuid, size);
                }
            }
        }

        public ArchiveCleanerFolder Dequeue() {
            ArchiveCleanerFolder folder = null;
            lock (_lockObject) {
                // Each pair is wrapped as a nullable so that an empty collection yields null
                // rather than a default pair with a null key. The entry taken is the first in the
                // collection's enumeration order.
                var result = _collection.Select(e => new KeyValuePair<string, ArchiveCleanerFolder>?(e)).FirstOrDefault();
                if (result == null) return null;
                _collection.Remove(result.Value.Key);
                folder = result.Value.Value;
            }
            return folder;
        }

        public List<ArchiveCleanerFolder> DequeueAll() {
            lock (_lockObject) {
                // Values are copied to a list before removing, since removing entries while
                // enumerating the live collection would fail.
                var result = _collection.Values.ToList();
                foreach (var item in result) {
                   _collection.Remove( item.Key );
                }
                return result;
            }
        }
        #endregion
    }
}
