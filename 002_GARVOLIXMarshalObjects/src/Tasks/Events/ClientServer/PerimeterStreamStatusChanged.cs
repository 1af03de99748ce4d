/*
 * Event carrying a channel and a stream. Both are written with WriteObject ahead of the
 * EventDataBase data and read back in the same order.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Device;

    [Serializable]
    public class PerimeterStreamStatusChanged : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id handed to the base constructor.
        /// </summary>
        public const string ID = "PerimeterStreamStatusChanged";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalChannel Channel;
        /// <summary>
        /// Both fields are public and may be replaced after construction; only the values held at
        /// serialization time are written.
        /// </summary>
        public MarshalStream Stream;

        #endregion

        #region Constructors: Public

        public PerimeterStreamStatusChanged(
            MarshalChannel channel,
            MarshalStream stream)
            : base(ID)
        {
            Channel = channel;
            Stream = stream;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Channel);
            bw.WriteObject(Stream);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected PerimeterStreamStatusChanged(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Channel = br.ReadObject<MarshalChannel>();
            // The channel is read before the stream, mirroring the write order; the base data
            // follows.
            Stream = br.ReadObject<MarshalStream>();

            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
