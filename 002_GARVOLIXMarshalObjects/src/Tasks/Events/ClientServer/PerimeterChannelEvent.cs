/*
 * Event that carries a channel object stamped with the local time at which it was created. The
 * channel and the date are written ahead of the base data, and DeserializeInternal reads them back
 * in the same order.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.CustomSerialization;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
	public class PerimeterChannelEvent : EventDataBase
	{
        public const string ID = "PerimeterChannelEvent";

        public MarshalChannel Channel;
        public DateTime Date;

        public PerimeterChannelEvent(MarshalChannel channel)
            : base(ID)
        {
            this.Channel = channel;
            this.Date = DateTime.Now;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
			bw.WriteObject(Channel);
			// The date follows the channel; DeserializeInternal depends on this order.
			bw.Write(Date);

            base.SerializeInternal(bw);
        }

        protected PerimeterChannelEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Channel = br.ReadObject<MarshalChannel>();
            Date = br.ReadDateTime();

            base.DeserializeInternal(br);
        }
	}
}
