/*
 * Event for one channel of a server, carrying the channel id, a record event type, a record flag
 * and the moment the event was created. Its own fields go into the stream before the EventDataBase
 * data, in an order that differs from the declaration order, and reading mirrors the writing
 * exactly.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Archive;

    [Serializable]
    public class ChannelRecordEvent : EventDataBase
    {
        #region Constants: Public

        public const string ID = "ChannelRecordEvent";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalConfigServer Server;
        public Guid ChannelGuid;

        public MarshalRecordEventType RecordEventType;
        public DateTime Date;

        public bool IsRecord;
        #endregion

        #region Constructors: Public

        public ChannelRecordEvent(
            MarshalConfigServer server,
            Guid channelGuid,
            MarshalRecordEventType recordEventType,
            bool isRecord)
            : base(ID)
        {
            Server = server;
            ChannelGuid = channelGuid;
            RecordEventType = recordEventType;
            // The timestamp is taken in local time when the event is built, not passed in.
            Date = DateTime.Now;
            IsRecord = isRecord;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Server);
            bw.Write(ChannelGuid);
            bw.Write(Date);
            bw.Write(IsRecord);
            // The enum is stored as its Int32 value and is written last among the event's own
            // fields.
            bw.Write((Int32)RecordEventType);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected ChannelRecordEvent(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Server = br.ReadObject<MarshalConfigServer>();
            ChannelGuid = br.ReadGuid();
            Date = br.ReadDateTime();
            IsRecord = br.ReadBoolean();
            // The integer is cast back without a check, so a number with no matching member is
            // kept as it is.
            RecordEventType = (MarshalRecordEventType)br.ReadInt32();

            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
