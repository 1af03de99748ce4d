/*
 * Event carrying one device and the local time the event was created. The device and date are
 * written before the EventDataBase data and read back in the same order.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Device;

    [Serializable]
    public class PerimeterDeviceStatusChanged : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id handed to the base constructor.
        /// </summary>
        public const string ID = "PerimeterDeviceStatusChanged";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalDevice Device;
        public DateTime Date;

        #endregion

        #region Constructors: Public

        public PerimeterDeviceStatusChanged(MarshalDevice device)
            : base(ID)
        {
            Device = device;
            // Stamped with DateTime.Now at construction rather than taken from the caller.
            Date = DateTime.Now;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Device);
            bw.Write(Date);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected PerimeterDeviceStatusChanged(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Device = br.ReadObject<MarshalDevice>();
            Date = br.ReadDateTime();

            // The event's own fields are read first because SerializeInternal wrote them before
            // the base data.
            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
