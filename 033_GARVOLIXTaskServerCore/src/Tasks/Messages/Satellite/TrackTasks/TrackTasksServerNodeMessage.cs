using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackTasks
{
	/// <summary>
	/// Track tasks message with server node data.
	/// </summary>
	[Serializable]
	public class TrackTasksServerNodeMessage : ServerNodeMessageBase
	{
		/// <summary>
		/// Message ID.
		/// </summary>
		public const string ID = "TrackTasksServerNodeMessage";
		/// <summary>
		/// List of serialized tasks.
		/// </summary>
		public List<byte[]> SerializedTasks;
		/// <summary>
		/// Ids of tasks awaited to be completed.
		/// </summary>
		public HashSet<Guid> AwaitedTasks;

		/// <summary>
		/// Last processed task completion mark to selct new ones.
		/// </summary>
		public DateTime LimitOfCompletedOnServer = DateTime.MinValue;
		/// <summary>
		/// Latest completion mark for task selected from queue.
		/// </summary>
		public DateTime NextLimitOfCompletedOnServer = DateTime.MinValue;

		public int ExecutingTaskCount;
		/// <summary>
		/// Constructs an instance of TrackTasksServerNodeMessage class.
		/// </summary>
		public TrackTasksServerNodeMessage() : base(ID) { }
		/// <summary>
		/// Performs binary serialization.
		/// </summary>
		/// <param name="bw">Writer</param>
		public override void SerializeInternal(CustomBinaryWriter bw)
		{
			base.SerializeInternal(bw);
			bw.Write(LimitOfCompletedOnServer);
			bw.Write(NextLimitOfCompletedOnServer);
			// A null task list is sent as zero entries; the reader always rebuilds a non-null
			// list.
			if (SerializedTasks == null)
			{
				bw.Write(0);
			}
			else
			{
				bw.Write(SerializedTasks.Count);
				foreach (var bpObject in SerializedTasks)
				{
					// Each serialized task is length-prefixed to mark its boundary in the stream.
					bw.Write(bpObject.Length);
					bw.Write(bpObject);
				}
			}
			// AwaitedTasks has no null check, so it must be set before serializing; SetParameters
			// on the node side fills it.
			bw.Write(AwaitedTasks.Count);
			foreach (var bpObject in AwaitedTasks)
			{
				bw.Write(bpObject);
			}
			// Written last, so it must also be read last in DeserializeInternal.
			bw.Write(ExecutingTaskCount);
		}
		#region .NET REMOTING SERIALIZATION
		/// <summary>
		/// Empty constructor is necessary for .NET Remoting serialization.
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Serialization context</param>
		protected TrackTasksServerNodeMessage(SerializationInfo info, StreamingContext context) : base(info, context) { }
		/// <summary>
		/// Performs binary deserialization.
		/// </summary>
		/// <param name="br">Reader</param>
		public override void DeserializeInternal(CustomBinaryReader br)
		{
			base.DeserializeInternal(br);
			LimitOfCompletedOnServer = br.ReadDateTime();
			NextLimitOfCompletedOnServer = br.ReadDateTime();
			var count = br.ReadInt32();
			SerializedTasks = new List<byte[]>();
			for (int i = 0; i < count; i++)
			{
				var length = br.ReadInt32();
				var data = ReadBlock(br, length);
				SerializedTasks.Add(data);
			}
			AwaitedTasks = new HashSet<Guid>();
			count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var guid = br.ReadGuid();
				AwaitedTasks.Add(guid);
			}
			ExecutingTaskCount = br.ReadInt32();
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
					// Caps each read at 81920 bytes, so a large declared length cannot force one
					// large allocation up front.
					int requested = (int)Math.Min(length - ms.Length, 81920);
					var chunk = br.ReadBytes(requested);
					ms.Write(chunk, 0, chunk.Length);
					// Stops on a short read, returning only the bytes actually present.
					if (chunk.Length < requested)
						break;
				}
				return ms.ToArray();
			}
		}
		#endregion
	}
}
