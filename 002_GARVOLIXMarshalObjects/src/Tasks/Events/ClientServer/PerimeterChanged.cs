/*
 * Event carrying a server id, a device and a perimeter state, stamped with the local time of
 * creation. The stream holds the device, state, date and server id, in that order, followed by the
 * EventDataBase data.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Device;

    [Serializable]
    public class PerimeterChanged : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id passed to the base constructor.
        /// </summary>
        public const string ID = "PerimeterChanged";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public string ServerId;
        public MarshalDevice Device;
        public PerimeterState State;
        public DateTime Date;

        #endregion

        #region Constructors: Public

        public PerimeterChanged(
            String serverId,
            MarshalDevice device,
            PerimeterState state)
            : base(ID)
        {
            ServerId = serverId;
            Device = device;
            State = state;
            // Taken from DateTime.Now at construction, so it records when the event object was
            // built.
            Date = DateTime.Now;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Device);
            bw.Write((Int32)State);
            bw.Write(Date);
            // The server id is written last of the event's own fields, although it is the first
            // constructor argument; the reader must keep this order.
            bw.Write(ServerId);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected PerimeterChanged(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Device = br.ReadObject<MarshalDevice>();
            // There is no range check: any integer read is cast to PerimeterState.
            State = (PerimeterState)br.ReadInt32();
            Date = br.ReadDateTime();
            ServerId = br.ReadString();

            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
