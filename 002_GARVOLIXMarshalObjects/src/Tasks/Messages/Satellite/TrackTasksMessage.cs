/*
 * Message holding task-tracking state: removed task ids with a time stamp, awaited task ids,
 * serialized tracked tasks as byte arrays, a first-message flag, an optional request bag, and two
 * completion time limits. Serialization writes the three dates, then the removed ids, the awaited
 * ids, and the tracked arrays as a count plus length-prefixed bytes. It then writes the flag, and
 * a presence flag followed by the request bag when one is set. Deserialization reads in that same
 * order and rejects negative counts and lengths. It leaves every list and the request bag
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Messages.Satellite
{
    /// <summary>
    /// Сообщение с сервера (от экспорта) клиенту
    /// </summary>
    [Serializable]
    public class TrackTasksMessage : MessageBase
    {
        public const string ID = "TrackTasksMessage";

        #region Variables
        public List<System.Guid> AwaitedTasks;
        public List<byte[]> TrackedTasks;
        public bool IsFirstMessage;
        /// <summary>
        /// Optional. Null is sent as a false presence flag, and the reader then creates an empty
        /// bag instead of null.
        /// </summary>
        public BpRequestDataBag RequestedTasks;
        public List<Guid> RemovedTasks;
        public DateTime RemovedTasksLastTime;
        /// <summary>
        /// Both completion limits default to DateTime.MinValue and are written first, before
        /// RemovedTasksLastTime.
        /// </summary>
        public DateTime LimitOfCompletedOnServer = DateTime.MinValue;
        public DateTime NextLimitOfCompletedOnServer = DateTime.MinValue;
        #endregion Variables

        #region Constructors

        public TrackTasksMessage() : base(ID)
        {
            
        }
        #endregion Constructors
        #region Serialization

        public override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);
            bw.Write( LimitOfCompletedOnServer);
            bw.Write(NextLimitOfCompletedOnServer);
            bw.Write(RemovedTasksLastTime);
            // RemovedTasks and AwaitedTasks must be set before serializing, because their Count is
            // read without a null check. A null TrackedTasks, by contrast, is written as zero.
            bw.Write(RemovedTasks.Count);
            foreach (var taskGuid in RemovedTasks)
            {
                bw.Write(taskGuid);
            }
            bw.Write(AwaitedTasks.Count);
            foreach (var awaitTask in AwaitedTasks)
            {
                bw.Write(awaitTask);
            }
            if (TrackedTasks == null)
            {
                bw.Write(0);
            }
            else
            {
                bw.Write(TrackedTasks.Count);

                foreach (var group in TrackedTasks)
                {
                    bw.Write(group.Length);
                    bw.Write(group);
                }
            }
            bw.Write(IsFirstMessage);

            // A presence flag comes before the bag so the reader knows whether bag data follows.
            if (RequestedTasks == null)
                bw.Write(false);
            else
            {
                bw.Write(true);
                RequestedTasks.SerializeInternal(bw);
            }
        }

        protected TrackTasksMessage(SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        public override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);
            LimitOfCompletedOnServer = br.ReadDateTime();
            NextLimitOfCompletedOnServer = br.ReadDateTime();
            RemovedTasksLastTime = br.ReadDateTime();
            // Each count is checked before its list is built. A negative value cannot come from
            // SerializeInternal and is treated as corruption.
            int count = br.ReadInt32();
            if (count < 0)
                throw new SerializationException();
            RemovedTasks = new List<Guid>();
            for (int i = 0; i < count; i++)
            {
                Guid taskId =  br.ReadGuid();
                RemovedTasks.Add(taskId);
            }
            count = br.ReadInt32();
            if (count < 0)
                throw new SerializationException();
            AwaitedTasks = new List<Guid>();
            for (int i = 0; i < count; i++)
            {
                Guid taskId = br.ReadGuid();
                AwaitedTasks.Add(taskId);
            }
            count = br.ReadInt32();
            if (count < 0)
                throw new SerializationException();
            TrackedTasks = new List<byte[]>();
            for (int i = 0; i < count; i++)
            {
                int lenght = br.ReadInt32();
                byte[] array = ReadByteArray(br, lenght);
                TrackedTasks.Add(array);
            }
            IsFirstMessage = br.ReadBoolean();
            bool hasRequestedTasks = br.ReadBoolean();
            // The bag is created even when the flag is false, so receivers get an empty bag rather
            // than null.
            RequestedTasks = new BpRequestDataBag();
            if (hasRequestedTasks)
            {
                RequestedTasks.DeserializeInternal(br);
            }
        }

        /// <summary>
        /// Same chunked reading as in GetEventsMessage. Lengths above 81920 are read in 81920-byte
        /// pieces, and a short read ends the loop early with a shorter array.
        /// </summary>
        private static byte[] ReadByteArray(CustomBinaryReader br, int length)
        {
            const int chunkSize = 81920;
            if (length < 0)
                throw new SerializationException();
            if (length <= chunkSize)
                return br.ReadBytes(length);

            using (var ms = new MemoryStream())
            {
                int remaining = length;
                while (remaining > 0)
                {
                    int toRead = Math.Min(remaining, chunkSize);
                    byte[] chunk = br.ReadBytes(toRead);
                    ms.Write(chunk, 0, chunk.Length);
                    remaining -= chunk.Length;
                    if (chunk.Length < toRead)
                        break;
                }
                return ms.ToArray();
            }
        }
        #endregion Serialization
    }
}
