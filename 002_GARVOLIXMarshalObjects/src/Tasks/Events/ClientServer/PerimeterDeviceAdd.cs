/*
 * Event carrying a server, a device, an optional comment and the local time of creation. The
 * server, device, date and comment are written ahead of the EventDataBase data, and
 * deserialization reads them in the same sequence.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Device;

    [Serializable]
    public class PerimeterDeviceAdd : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id passed to the base constructor.
        /// </summary>
        public const string ID = "PerimeterDeviceAdd";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalConfigServer Server;
        public MarshalDevice Device;
        public DateTime Date;
        public string Comment;

        #endregion

        #region Constructors: Public

        public PerimeterDeviceAdd(
            MarshalConfigServer server,
            MarshalDevice device,
            string comment = null)
            : base(ID)
        {
            Server = server;
            Device = device;
            // The date is set from DateTime.Now, not passed in by the caller.
            Date = DateTime.Now;
            // The comment defaults to null when the caller omits it.
            Comment = comment;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Server);
            bw.WriteObject(Device);
            bw.Write(Date);
            // The comment is the last of the event's own fields written, just before the base
            // data.
            bw.Write(Comment);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected PerimeterDeviceAdd(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Server = br.ReadObject<MarshalConfigServer>();
            Device = br.ReadObject<MarshalDevice>();
            Date = br.ReadDateTime();
            Comment = br.ReadString();

            // The base reads last because SerializeInternal wrote its data after the comment.
            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
