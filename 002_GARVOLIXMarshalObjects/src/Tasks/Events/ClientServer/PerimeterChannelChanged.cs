/*
 * Event reporting a perimeter state for a channel on a server, stamped with the local creation
 * time. The channel, the state, the date and the server id are written in that order ahead of the
 * base data, and DeserializeInternal reads them back in the same order.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.CustomSerialization;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
	public class PerimeterChannelChanged : EventDataBase
	{
        public const string ID = "PerimeterChannelChanged";

        public string ServerId;
        public MarshalChannel Channel;
        public PerimeterState State;
        public DateTime Date;

        public PerimeterChannelChanged(string serverId, MarshalChannel channel, PerimeterState state)
            : base(ID)
        {
            this.ServerId = serverId;
            this.Channel = channel;
            this.State = state;
            this.Date = DateTime.Now;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
			bw.WriteObject(Channel);
            // The enum is stored as an int and cast back from ReadInt32, so its numeric values
            // must stay stable across both ends.
            bw.Write((int) State);
			bw.Write(Date);
            bw.Write(ServerId);

            base.SerializeInternal(bw);
        }

        protected PerimeterChannelChanged(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Channel = br.ReadObject<MarshalChannel>();
            State = (PerimeterState) br.ReadInt32();
            Date = br.ReadDateTime();
            // Read last of this class's fields, matching its position in SerializeInternal.
            ServerId = br.ReadString();

            base.DeserializeInternal(br);
        }
	}
}
