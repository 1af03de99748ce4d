/*
 * Event that carries the id of the server whose archive settings changed. SerializeInternal writes
 * ServerId before the base data, and DeserializeInternal reads it back in that same order, so the
 * two methods must change together.
 */
using System;
using GARVOLIX.MarshalObjects.CustomSerialization;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
	public class ArchiveSettingsChanged : EventDataBase
	{
        public const string ID = "ArchiveSettingsChanged";

		public string ServerId;

        public ArchiveSettingsChanged(string serverId)
            : base(ID)
        {
			this.ServerId = serverId;
        }

        protected ArchiveSettingsChanged(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
			bw.Write(ServerId);
            base.SerializeInternal(bw);
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
			ServerId = br.ReadString();
            base.DeserializeInternal(br);
        }

	}
}
