/*
 * Event data that reports a node state change, carrying the related MarshalConfigServer and
 * writing it in the custom binary format.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Tasks.Events
{
	[Serializable]
	public class NodeStateChanged : EventDataBase
	{
		public const string ID = "NodeStateChanged";

		public MarshalConfigServer ConfigServer;

		public NodeStateChanged(MarshalConfigServer configServer)
			: base("NodeStateChanged")
		{
			this.ConfigServer = configServer;
		}

		/// <summary>
		/// The server is written before the base fields, and DeserializeInternal reads them in the
		/// same order; changing one order without the other misaligns the stream.
		/// </summary>
		protected override void SerializeInternal(CustomBinaryWriter bw)
		{
			bw.WriteObject(this.ConfigServer);
			base.SerializeInternal(bw);
		}

		protected NodeStateChanged(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		protected override void DeserializeInternal(CustomBinaryReader br)
		{
			this.ConfigServer = br.ReadObject<MarshalConfigServer>();
			base.DeserializeInternal(br);
		}
	}
}
