using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.GetEvents
{
	/// <summary>
	/// Get events message with server node data.
	/// </summary>
	[Serializable]
	public class GetEventsServerNodeMessage : ServerNodeMessageBase
	{
		/// <summary>
		/// Message ID.
		/// </summary>
		public const string ID = "GetEventsServerNodeMessage";
		/// <summary>
		/// List of serialized events.
		/// </summary>
		public List<byte[]> EventList;
		/// <summary>
		/// Last processed event time mark to selct new ones.
		/// </summary>
		public DateTime LimitOfRaisedOnServer = DateTime.MinValue;
		/// <summary>
		/// Latest raised event time mark.
		/// </summary>
		public DateTime NextLimitOfRaisedOnServer = DateTime.MinValue;
		/// <summary>
		/// Constructs an instance of GetEventsServerNodeMessage class.
		/// </summary>
		public GetEventsServerNodeMessage() : base(ID) { }
		/// <summary>
		/// Performs binary serialization.
		/// </summary>
		/// <param name="bw">Writer</param>
		public override void SerializeInternal(CustomBinaryWriter bw)
		{
			base.SerializeInternal(bw);
			// Field order here must match DeserializeInternal exactly, since the stream carries no
			// field names.
			bw.Write(LimitOfRaisedOnServer);
			bw.Write(NextLimitOfRaisedOnServer);
			if (EventList == null)
			{
				// A null list is written as zero entries, so the reader always gets back an empty
				// list, never null.
				bw.Write(0);
			}
			else
			{
				bw.Write(EventList.Count);
				foreach (var bpObject in EventList)
				{
					// Each entry is length-prefixed so the reader knows where one event's bytes
					// end and the next begin.
					bw.Write(bpObject.Length);
					bw.Write(bpObject);
				}
			}
		}
		#region .NET REMOTING SERIALIZATION
		/// <summary>
		/// Empty constructor is necessary for .NET Remoting serialization.
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Serialization context</param>
		protected GetEventsServerNodeMessage(SerializationInfo info, StreamingContext context) : base(info, context) { }
		/// <summary>
		/// Performs binary deserialization.
		/// </summary>
		/// <param name="br">Reader</param>
		public override void DeserializeInternal(CustomBinaryReader br)
		{
			base.DeserializeInternal(br);
			LimitOfRaisedOnServer = br.ReadDateTime();
			NextLimitOfRaisedOnServer = br.ReadDateTime();
			// A negative count makes the loop run zero times rather than fail.
			var count = br.ReadInt32();
			EventList = new List<byte[]>();
			for (int i = 0; i < count; i++)
			{
				var length = br.ReadInt32();
				var data = ReadBlock(br, length);
				EventList.Add(data);
			}
		}
		/// <summary>
		/// Reads a block of the given length in chunks, so memory grows only with the data actually present.
		/// </summary>
		private static byte[] ReadBlock(CustomBinaryReader br, int length)
		{
			if (length < 0)
				throw new ArgumentOutOfRangeException("length");
			using (var ms = new MemoryStream())
			{
				while (ms.Length < length)
				{
					// Reads at most 81920 bytes per pass, so a length of 200000 takes three reads
					// of 81920, 81920 and 38160.
					int requested = (int)Math.Min(length - ms.Length, 81920);
					var chunk = br.ReadBytes(requested);
					ms.Write(chunk, 0, chunk.Length);
					// A short read means the stream ended; the block is returned truncated instead
					// of looping forever.
					if (chunk.Length < requested)
						break;
				}
				return ms.ToArray();
			}
		}
		#endregion
	}
}
