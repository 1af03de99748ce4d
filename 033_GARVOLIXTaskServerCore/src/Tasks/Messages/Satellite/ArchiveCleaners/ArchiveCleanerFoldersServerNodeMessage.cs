/*
 * Message carrying a list of archive-cleaner folders between server and node. Its custom binary
 * form is the base fields, then an Int32 count, then each folder object, and DeserializeInternal
 * reads them back in that order, so both methods must change together. The protected constructor
 * supports standard runtime serialization through the base class.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.ArchiveCleaners
{
    [Serializable]
    public class ArchiveCleanerFoldersServerNodeMessage : ServerNodeMessageBase
    {
        public List<MarshalArchiveCleanerFolder> Folders = new List<MarshalArchiveCleanerFolder>();
        /// <summary>
        /// Type id passed to the base; the client dispatcher names this same string among its
        /// recurring messages.
        /// </summary>
        public const string ID = "ArchiveCleanerFoldersServerNodeMessage";

        public ArchiveCleanerFoldersServerNodeMessage() : base(ID) {}

        public override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);
            bw.Write(Folders.Count);
            foreach (var sd in Folders)
            {
                bw.WriteObject(sd);
            }
        }
        
        protected ArchiveCleanerFoldersServerNodeMessage(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);
            // The list is replaced, not appended to, so reading into a reused instance keeps no
            // earlier folders.
            Folders = new List<MarshalArchiveCleanerFolder>();

            // Example: a stored count of 2 makes the loop read exactly two folder objects; a count
            // of 0 leaves the list empty.
            int countDetails = br.ReadInt32();

            for (int i = 0; i < countDetails; i++)
            {
                var sd = br.ReadObject<MarshalArchiveCleanerFolder>();
                Folders.Add(sd);
            }
        }
    }
}
