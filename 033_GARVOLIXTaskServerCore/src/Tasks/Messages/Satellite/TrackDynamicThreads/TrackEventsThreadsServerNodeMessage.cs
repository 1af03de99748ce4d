using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackDynamicThreads
{
	/// <summary>
	/// Message with archive events and record files of a server node.
	/// </summary>
	[Serializable]
	public class TrackEventsThreadsServerNodeMessage : ServerNodeMessageBase
	{
		/// <summary>
		/// Message ID.
		/// </summary>
		public const string ID = "TrackEventsThreadsServerNodeMessage";
		/// <summary>
		/// List of archive events.
		/// </summary>
		public List<MarshalArchiveEvent> Events = new List<MarshalArchiveEvent>();
		/// <summary>
		/// List of record files.
		/// </summary>
		public List<MarshalRecordFile> Files = new List<MarshalRecordFile>();

		/// <summary>
		/// Serialized after Events and Files; a null list here would throw in SerializeInternal,
		/// since the count is read without a null check.
		/// </summary>
		public List<string> CleanByRingFiles = new List<string>();

		/// <summary>
		/// Constructs an instance of TrackEventsThreadsServerNodeMessage class.
		/// </summary>
		public TrackEventsThreadsServerNodeMessage() : base(ID) { }
		/// <summary>
		/// Performs binary serialization.
		/// </summary>
		/// <param name="bw">Writer</param>
		public override void SerializeInternal(CustomBinaryWriter bw)
		{
			base.SerializeInternal(bw);
			// Each list is written as a count followed by its items; the reader relies on this
			// exact order of events, files, then names.
			bw.Write(Events.Count);
			foreach (MarshalArchiveEvent mDynamicThreadLogEvent in Events)
			{
				bw.WriteObject(mDynamicThreadLogEvent);  
			}
			bw.Write(Files.Count);
			foreach (MarshalRecordFile mRecordFile in Files)
			{
				bw.WriteObject(mRecordFile);
			}
			bw.Write(CleanByRingFiles.Count);
			foreach (var filename in CleanByRingFiles)
			{
				bw.Write(filename);
			}
		}
		#region .NET REMOTING SERIALIZATION
		/// <summary>
		/// Empty constructor is necessary for .NET Remoting serialization.
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Serialization context</param>
		protected TrackEventsThreadsServerNodeMessage(SerializationInfo info, StreamingContext context) : base(info, context) { }
		/// <summary>
		/// Performs binary deserialization.
		/// </summary>
		/// <param name="br">Reader</param>
		public override void DeserializeInternal(CustomBinaryReader br)
		{
			base.DeserializeInternal(br);
			// Lists are recreated before reading so data from an earlier use of the instance is
			// not mixed in.
			Events = new List<MarshalArchiveEvent>();
			int countEvents = br.ReadInt32();
			for (int i = 0; i < countEvents; i++)
			{
				MarshalArchiveEvent eventItem = br.ReadObject<MarshalArchiveEvent>();
				Events.Add(eventItem);
			}
			Files = new List<MarshalRecordFile>();
			// The same counter variable is reused for each of the three sections.
			countEvents = br.ReadInt32();
			for (int i = 0; i < countEvents; i++)
			{
				MarshalRecordFile eventItem = br.ReadObject<MarshalRecordFile>();
				Files.Add(eventItem);
			}
			CleanByRingFiles = new List<string>();
			countEvents = br.ReadInt32();
			for (int i = 0; i < countEvents; i++)
			{
				var filename = br.ReadString();
				CleanByRingFiles.Add(filename);
            }
        }
        #endregion
	}
}
