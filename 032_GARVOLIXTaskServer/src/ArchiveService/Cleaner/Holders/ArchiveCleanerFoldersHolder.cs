/*
 * Keeps cleaner folder records keyed by folder.Key and hands them out for processing. Every method
 * takes _lockObject, so adds and removals from different threads do not interleave. Adding a
 * folder whose key is already held merges its per-channel sizes into the stored instance instead
 * of replacing it. Both dequeue methods remove what they return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Satellite;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Holders
{
    public class ArchiveCleanerFoldersHolder : GenericSimpleHolder<string, MarshalArchiveCleanerFolder>,
        IArchiveCleanerFoldersHolder
    {
        private readonly object _lockObject = new object();

        public ArchiveCleanerFoldersHolder() : base(false, true)
        {
        }

        /// <summary>
        /// For a new key the passed folder object is stored as is, so channelGuid and size are
        /// applied only when a folder with that key is already held.
        /// </summary>
        public void AddOrUpdate(MarshalArchiveCleanerFolder folder, Guid channelGuid, long size)
        {
            lock (_lockObject)
            {
                if (!_collection.ContainsKey(folder.Key))
                {
                    _collection.Add(folder.Key, folder);
                }
                else
                {
                    _collection[folder.Key].AddOrUpdate(channelGuid, size);
                }
            }
        }

        public void AddOrUpdate(List<MarshalArchiveCleanerFolder> list)
        {
            lock (_lockObject)
            {
                foreach (var folder in list)
                {
                    if (!_collection.ContainsKey(folder.Key))
                    {
                        _collection.Add(folder.Key, folder);
                    }
                    else
                    {
                        // The incoming folder object is not kept; each of its channel/size pairs
                        // is merged into the stored folder.
                        foreach (var pair in folder.ChannelSize)
                        {
                            _collection[folder.Key].AddOrUpdate(pair.Key, pair.Value);
                        }
                    }
                }
            }
        }

        public MarshalArchiveCleanerFolder Dequeue()
        {
            lock (_lockObject)
            {
                // Casting to a nullable pair lets an empty collection yield null, which the check
                // below relies on; plain FirstOrDefault would return a default pair instead.
                var pair = _collection.Select(e => (KeyValuePair<string, MarshalArchiveCleanerFolder>?)e)
                    .FirstOrDefault();

                if (pair == null)
                {
                    return null;
                }

                _collection.Remove(pair.Value.Key);

                return pair.Value.Value;
            }
        }

        public List<MarshalArchiveCleanerFolder> DequeueAll()
        {
            lock (_lockObject)
            {
                // Values are copied to a list first, so removing entries does not change the
                // collection being enumerated.
                var list = _collection.Values.ToList();

                foreach (var pair in list)
                {
                    _collection.Remove(pair.Key);
                }

                return list;
            }
        }
    }
}
