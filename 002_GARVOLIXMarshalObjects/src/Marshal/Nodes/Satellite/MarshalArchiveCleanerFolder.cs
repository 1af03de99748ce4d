/*
 * Stores one record folder's guid and path with a map from channel guid to size. The argument
 * constructor creates that map and seeds it with one channel, and AddOrUpdate later sets or
 * replaces entries. Key returns the path.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes.Satellite
{
    [Serializable]
    public class MarshalArchiveCleanerFolder
    {
        ///<summary>
        /// Record folder guid
        ///</summary>
        public Guid RecordFolderGuid { get; protected set; }

        ///<summary>
        /// Record folder path
        ///</summary>
        public string RecordFolderPath { get; protected set; }

        ///<summary>
        /// Channel size
        ///</summary>
        public Dictionary<Guid, Int64> ChannelSize { get; protected set; }

        ///<summary>
        /// Key
        ///</summary>
        public string Key
        {
            get { return RecordFolderPath; }
        }

        /// <summary>
        /// Leaves every property at its default, so ChannelSize stays null; only the other
        /// constructor creates the map.
        /// </summary>
        public MarshalArchiveCleanerFolder()
        {
            
        }

        public MarshalArchiveCleanerFolder(Guid guid, string path, Guid channelGuid, long size)
        {
            RecordFolderGuid = guid;
            RecordFolderPath = path;
            ChannelSize = new Dictionary<Guid, long>();
            AddOrUpdate(channelGuid, size);
        }

        /// <summary>
        /// A repeated channel guid replaces the earlier size rather than adding to it: sizes 100
        /// then 40 for one channel leave 40.
        /// </summary>
        public void AddOrUpdate(Guid channelGuid, Int64 size)
        {
            if (ChannelSize.ContainsKey(channelGuid))
            {
                ChannelSize[channelGuid] = size;
            }
            else
            {
                ChannelSize.Add(channelGuid, size);
            }
        }
    }
}
