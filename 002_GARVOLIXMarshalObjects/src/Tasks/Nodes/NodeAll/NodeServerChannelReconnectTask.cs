/*
 * Client-server task that asks a server to reconnect one channel for a set of stream types. The
 * static RunSync and RunAsync methods build the task from a server id, a channel and stream types,
 * then run it. The constructor also derives a display name and sets the send-to-server, exception
 * and tracking flags. The binary form adds a "V0" block after the base block, and Clone copies the
 * payload only when the clone context is SendOnServer.
 */
using GARVOLIX.MarshalObjects.CustomSerialization;

using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeAll
{
	/// <summary>
	/// Таск на реконнект канала.
	/// </summary>
	[Serializable]
	public class NodeServerChannelReconnectTask : ClientServerBizTask
	{
        #region ~~~~~~ Постоянные ~~~~

        /// <summary>
        /// Task type id passed to the base constructor.
        /// </summary>
        public const string ID = "NodeServerChannelReconnectTask";

	    public const string StageStart = "StageStart";

        #region Версии

        const string VersionMark_V0 = "V0";

        #endregion

        #endregion
		public MarshalChannel Channel;

		public List<MarshalStreamTypes> StreamTypes;

		/// <summary>
		/// Kept apart from Channel because Clone copies it in every context, so the descriptions
		/// still work on clones that carry no Channel.
		/// </summary>
		string _channelName;

		public NodeServerChannelReconnectTask (
			MarshalChannel channel, 
			List<MarshalStreamTypes> streamTypes, 
			string serverId)
            : base(ID, serverId)
		{
			Channel = channel;
			StreamTypes = streamTypes;
			// The channel must not be null. With a coupled device the name becomes
			// "device:channel", so device "Cam1" and channel "Ch2" give "Cam1:Ch2"; without a
			// device it is just the channel name.
			_channelName = channel.CoupledDevice != null
				? string.Format ("{0}:{1}", channel.CoupledDevice.Name, channel.Name)
				: channel.Name;
			_sendOnServer = true;
            PopulateExceptions = true;
		    TrackMode = BpTrackMode.Hidden;
		}

		#region ISerializable Members

		protected override void SerializeInternal (CustomBinaryWriter bw)
		{
			base.SerializeInternal (bw);

			bw.Write (VersionMark_V0);

			// The order is server id, Channel, channel name, then an Int32 count and each stream
			// type as an Int32; DeserializeInternal reads the same order.
			bw.Write(_serverId);
			bw.WriteObject (Channel);
			bw.Write (_channelName);
			// A null list is written as count 0 and read back as an empty list.
			if (StreamTypes == null) {
				bw.Write (0);
			} else {
				bw.Write (StreamTypes.Count);
				foreach (var streamType in StreamTypes) {
					bw.Write ((int)streamType);
				}
			}
		}

		// Используется при сериализации
		protected NodeServerChannelReconnectTask (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
		}

		protected override void DeserializeInternal (CustomBinaryReader br)
		{
			base.DeserializeInternal (br);

			var version = br.ReadString ();
			if (version == VersionMark_V0) {
			    _serverId = br.ReadString();
				Channel = br.ReadObject<MarshalChannel> ();
				_channelName = br.ReadString();
				var streamTypesCount = br.ReadInt32 ();
				// The count read back is used as the list's starting capacity before the loop
				// fills it.
				StreamTypes = new List<MarshalStreamTypes> (streamTypesCount);
				for (var i = 0; i < streamTypesCount; i++) {
					var streamType = br.ReadInt32 ();
					// Stream types travel as their Int32 values and are cast back to the enum
					// here.
					StreamTypes.Add ((MarshalStreamTypes)streamType);
				}
			} else {
				throw new DeserializeVersionException (GetType (), typeof(NodeServerChannelReconnectTask), version);
			}
		}

		#endregion



		public override BizTask Clone (BpCloneContext cloneContext)
		{
			return new NodeServerChannelReconnectTask (this, cloneContext);
		}

		public NodeServerChannelReconnectTask (NodeServerChannelReconnectTask origin, BpCloneContext cloneContext)
			: base (origin, cloneContext)
		{
            // Server id, Channel and StreamTypes are copied only in the SendOnServer context; in
            // any other context Channel and StreamTypes stay null on the clone. The list reference
            // is shared, not copied.
            if ( cloneContext == BpCloneContext.SendOnServer ) {
                _serverId = origin._serverId;
				Channel = origin.Channel;
				StreamTypes = origin.StreamTypes;
			}

			_channelName = origin._channelName;
		}

		/// <summary>
		/// Builds the task and calls Run; nothing is returned to the caller.
		/// </summary>
		public static void RunSync (String serverId,
			MarshalChannel channel, List<MarshalStreamTypes> streamTypes)
		{
			var task = new NodeServerChannelReconnectTask (channel, streamTypes, serverId);
			task.Run ();
		}

		public static BpExecuteState RunAsync (
			String serverId,
			MarshalChannel channel, List<MarshalStreamTypes> streamTypes)
		{
			var task = new NodeServerChannelReconnectTask (channel, streamTypes, serverId);
			// Network-async mode is set on the task before RunAsync starts it, and the returned
			// BpExecuteState goes back to the caller.
			task.SetNetworkAsync();
			return task.RunAsync ();
		}

		public override String GetTaskDescription()
		{
			// The resource text is formatted with the channel name as its {0} argument.
			return String.Format(TaskResources.NodeServerChannelReconnectTask_RetrievingFlowForChannel, _channelName);
		}

		public override string GetTaskOperationDescription()
		{
			// Shows the current stage id once progress reports a non-empty one; otherwise it falls
			// back to the general description.
			if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
				return GetTaskDescription();
			else
				return Progress.StageId;
		}
	}
}
