/*
 * Message carrying a batch of serialized events as raw byte arrays, together with two server-side
 * time limits. The writer emits both limits, then a count, then each array as a length followed by
 * its bytes. The reader mirrors this order and rejects negative counts and lengths with
 * SerializationException. Large arrays are read in chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GARVOLIX.MarshalObjects.CustomSerialization;
using System.Runtime.Serialization;


namespace GARVOLIX.MarshalObjects.Tasks.Messages.Satellite
{
    /// <summary>
    /// Сообщение с клиента к экспорту о запросе
    /// </summary>
    [Serializable]
    public class GetEventsMessage : MessageBase
    {
        public const string ID = "GetEventsMessage";

        #region Variables
        /// <summary>
        /// Each element is one serialized event kept as bytes. A null list is written as count zero
        /// and comes back as an empty list.
        /// </summary>
        public List<byte[]> EventList;
        /// <summary>
        /// Both limits default to DateTime.MinValue and are written before the list.
        /// </summary>
        public DateTime LimitOfRaisedOnServer = DateTime.MinValue;
        public DateTime NextLimitOfRaisedOnServer = DateTime.MinValue;
        #endregion Variables

        #region Constructors

        public GetEventsMessage() : base(ID)
        {

        }
        #endregion Constructors

        #region Serialization

        public override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            bw.Write(LimitOfRaisedOnServer);
            bw.Write(NextLimitOfRaisedOnServer);
            if (EventList == null)
            {
                bw.Write(0);
            }
            else
            {
                bw.Write(EventList.Count);

                foreach (var group in EventList)
                {
                    bw.Write(group.Length);
                    bw.Write(group);
                }
            }
        }

        protected GetEventsMessage(SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        public override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            LimitOfRaisedOnServer = br.ReadDateTime();
            NextLimitOfRaisedOnServer = br.ReadDateTime();
            int count = br.ReadInt32();
            // A negative count cannot come from SerializeInternal, so it is treated as a corrupt
            // stream.
            if (count < 0)
                throw new SerializationException();
            EventList = new List<byte[]>();
            for (int i = 0; i < count; i++)
            {
                int lenght = br.ReadInt32();
                byte[] array = ReadByteArray(br, lenght);
                EventList.Add(array);
            }
        }

        private static byte[] ReadByteArray(CustomBinaryReader br, int length)
        {
            // Arrays up to this size are read in a single ReadBytes call.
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
                    // ReadBytes returns fewer bytes at the end of the stream, and the loop stops
                    // then, so truncated data yields a shorter array. For example, a length of
                    // 200000 reads 81920, 81920, then 36160.
                    if (chunk.Length < toRead)
                        break;
                }
                return ms.ToArray();
            }
        }
        #endregion Serialization
    }
}
