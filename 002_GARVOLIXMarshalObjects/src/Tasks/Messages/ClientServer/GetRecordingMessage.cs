using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.RecordingChannelState;
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Messages.ClientServer
{
	/// <summary>
	///		This message is used to inform clients of 
	///		the channel(s) that are currently recording.
	/// </summary>
	[Serializable]
	public class GetRecordingMessage : MessageBase
	{
		public const string ID = "GetRecordingMessage";

		public RecordingChannels RecordingChannels;
		public RecordingChannels PreRecordingChannels;

		public GetRecordingMessage()
			: 
			base(ID)
		{
		}
		
		/// <summary>
		/// Method used to serialize the message
		/// </summary>
		public override void SerializeInternal(CustomBinaryWriter bw)
		{
			base.SerializeInternal(bw);

			// Write order must match the read order in DeserializeInternal.
			bw.WriteObject(this.RecordingChannels);
			bw.WriteObject(this.PreRecordingChannels);
		}

		#region Deserializing Constructors
		protected GetRecordingMessage(
			SerializationInfo info,
			StreamingContext context
			)
			:
			base(info, context)
		{
		}

		/// <summary>
		/// Method used to deserialize the message
		/// </summary>
		public override void DeserializeInternal(CustomBinaryReader br)
		{
			base.DeserializeInternal(br);

			// Reads must follow the order SerializeInternal writes: base data first, then
			// recording, then pre-recording channels. Swapping these two lines silently swaps the
			// lists, since both have the same type.
			this.RecordingChannels = br.ReadObject<RecordingChannels>();
			this.PreRecordingChannels = br.ReadObject<RecordingChannels>();
		}
		#endregion
	}
}
