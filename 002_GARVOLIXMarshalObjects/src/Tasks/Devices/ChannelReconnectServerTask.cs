/*
 * Defines a tracked client-server task that asks a server to reconnect one channel for a list of
 * stream types. The constructor stores the channel and stream types and builds a display name from
 * the channel and its coupled device, and every caption uses that name. SerializeInternal and
 * DeserializeInternal write and read the same fields in the same order after a version mark. The
 * copy constructor carries the payload only when cloning for sending to the server. RunSync runs
 * the task and ignores its result, while RunAsync sets network async mode and returns the
 * execution state.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Devices
{
	[Serializable]
	public class ChannelReconnectServerTask : ClientServerBizTask
	{
		public const string ID = "ChannelReconnectServerTask";
		public const string StageStart = "StageStart";
		public const string StageEnd = "StageEnd";
		public const string StageError = "StageError";

		private const string VersionMark_V0 = @"V0";

		public MarshalChannel Channel;

		public List<MarshalStreamTypes> StreamTypes;

		/// <summary>
		/// Kept apart from Channel so captions still work after any clone, since the copy
		/// constructor always copies it while Channel is copied only for SendOnServer.
		/// </summary>
		private string _channelName;

		public ChannelReconnectServerTask(MarshalChannel channel, List<MarshalStreamTypes> streamTypes, string serverId)
			: base(ID, serverId)
		{
			Channel = channel;
			StreamTypes = streamTypes;
			// Joins device and channel names with a colon, e.g. device "Gate" and channel "1" give
			// "Gate:1". channel must not be null.
			_channelName = channel.CoupledDevice != null ? string.Format("{0}:{1}", channel.CoupledDevice.Name, channel.Name) : channel.Name;
			_sendOnServer = true;
			PopulateExceptions = true;
			TrackMode = BpTrackMode.Track;
		}

		protected override void SerializeInternal(CustomBinaryWriter bw)
		{
			base.SerializeInternal(bw);

			// Field order after the mark must match DeserializeInternal: server ID, channel, name,
			// count, then each stream type as an int.
			bw.Write(VersionMark_V0);

			bw.Write(_serverId);
			bw.WriteObject(Channel);
			bw.Write(_channelName);
			// A null list is written as a count of zero, so it comes back as an empty list, not
			// null.
			if (StreamTypes == null)
			{
				bw.Write(0);
			}
			else
			{
				bw.Write(StreamTypes.Count);
				foreach(MarshalStreamTypes smt in StreamTypes)
				{
					bw.Write((int) smt);
				}
			}
		}

		protected ChannelReconnectServerTask(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base(info, context)
		{
		}

		protected override void DeserializeInternal(CustomBinaryReader br)
		{
			base.DeserializeInternal(br);

			string vMark = br.ReadString();

			// Any other mark throws DeserializeVersionException carrying the mark that was read.
			if (vMark == VersionMark_V0)
			{
				_serverId = br.ReadString();
				Channel = br.ReadObject<MarshalChannel>();
				_channelName = br.ReadString();
				int count = br.ReadInt32();
				StreamTypes = new List<MarshalStreamTypes>(count);
				for (var i = 0; i < count; i++)
				{
					int val = br.ReadInt32();
					// Each int is cast back to MarshalStreamTypes, mirroring the (int) cast on
					// write.
					StreamTypes.Add((MarshalStreamTypes) val);
				}
			}
			else
			{
				throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(ChannelReconnectServerTask), vMark);
			}
		}

		public override BizTask Clone(BpCloneContext cloneContext)
		{
			return new ChannelReconnectServerTask(this, cloneContext);
		}

		public ChannelReconnectServerTask(ChannelReconnectServerTask origin, BpCloneContext cloneContext)
			: base(origin, cloneContext)
		{
			// Only SendOnServer copies server ID, channel and stream types; in other contexts
			// Channel and StreamTypes stay null. The list is shared with origin, not copied.
			if (cloneContext == BpCloneContext.SendOnServer)
			{
				_serverId = origin._serverId;
				Channel = origin.Channel;
				StreamTypes = origin.StreamTypes;
			}

			_channelName = origin._channelName;
		}

		public static void RunSync(string serverId, MarshalChannel channel, List<MarshalStreamTypes> streamTypes)
		{
			ChannelReconnectServerTask task = new ChannelReconnectServerTask(channel, streamTypes, serverId);
			task.Run();
		}

		public static BpExecuteState RunAsync(string serverId, MarshalChannel channel, List<MarshalStreamTypes> streamTypes)
		{
			ChannelReconnectServerTask task = new ChannelReconnectServerTask(channel, streamTypes, serverId);
			task.SetNetworkAsync();
			return task.RunAsync();
		}

		public override string GetTaskDescription()
		{
			// Fills the caption's format string with the channel name, e.g. "Gate:1".
			return string.Format(TaskResources.ChannelReconnectServerTask_Caption, _channelName);
		}

		public override string GetTaskOperationDescription()
		{
			if (Progress == null || (string.IsNullOrEmpty(Progress.StageId)))
			{
				return GetTaskDescription();
			}

			switch (Progress.StageId)
			{
				case StageStart:
					return string.Format(TaskResources.ChannelReconnectServerTask_StageStart, _channelName);
				case StageEnd:
					return string.Format(TaskResources.ChannelReconnectServerTask_StageEnd, _channelName);
				case StageError:
					return string.Format(TaskResources.ChannelReconnectServerTask_StageError, _channelName);
				default:
					// Unknown stage IDs are returned unchanged.
					return Progress.StageId;
			}
		}
	}
}
