/*
 * Client-server task that asks a server to reconnect one device. RunSync and RunAsync build it
 * from a server id and a device, then run it. The constructor sets the send-to-server, exception
 * and hidden-tracking flags. Its binary form adds a "V0" block holding the device after the base
 * block, and Clone copies the device only in the SendOnServer context.
 */
using GARVOLIX.MarshalObjects.CustomSerialization;

using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeAll
{
	/// <summary>
	/// Таск на реконнект хоста.
	/// </summary>
	[Serializable]
	public class NodeServerDeviceReconnectServerTask : ClientServerBizTask
	{
        #region ~~~~~~ Постоянные ~~~~

        /// <summary>
        /// Task type id passed to the base constructor.
        /// </summary>
        public const string ID = "NodeServerDeviceReconnectServerTask";

	    public const string StageStart = "StageStart";

        #region Версии

        const string VersionMark_V0 = "V0";

        #endregion

        #endregion
		
	    public MarshalDevice Device;

		public NodeServerDeviceReconnectServerTask (string serverId, MarshalDevice device)
            : base (ID, serverId)
		{
			// The device is stored as given, with no null check here.
			Device = device;
            _sendOnServer = true;
            PopulateExceptions = true;
		    TrackMode = BpTrackMode.Hidden;
		}


        #region ISerializable Members

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // The base block must come first to match DeserializeInternal, which reads it before
            // this class's mark.
            base.SerializeInternal(bw);

            bw.Write(VersionMark_V0);
            
            // Тут прорайтить все созданные локально поля объекта

            bw.WriteObject(Device);
        }

        // Используется при сериализации
        protected NodeServerDeviceReconnectServerTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            // Any mark other than "V0" throws, with this object's runtime type and this class as
            // the failing level.
            var version = br.ReadString();
            if (version == VersionMark_V0)
            {
                // Тут прочитать все локальные поля объекта
                Device = br.ReadObject<MarshalDevice>();
            }
            else
            {
                throw new DeserializeVersionException(GetType(), typeof(NodeServerDeviceReconnectServerTask), version);
            }

        }

        #endregion

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new NodeServerDeviceReconnectServerTask(this, cloneContext);
        }

        public NodeServerDeviceReconnectServerTask(NodeServerDeviceReconnectServerTask origin, BpCloneContext cloneContext)
            : base(origin,cloneContext)
        {
            // Outside SendOnServer the clone's Device stays null; inside it the reference is
            // shared, not copied.
            if ( cloneContext == BpCloneContext.SendOnServer )
            {
                Device = origin.Device;
            }
        }

        public static void RunSync (String serverId, MarshalDevice device)
        {
            var task = new NodeServerDeviceReconnectServerTask(serverId, device);
            task.Run();
        }

        public static BpExecuteState RunAsync(String serverId, MarshalDevice device)
        {
            var task = new NodeServerDeviceReconnectServerTask(serverId, device);
            // Network-async mode is set before RunAsync, and the returned BpExecuteState goes back
            // to the caller.
            task.SetNetworkAsync();
            return task.RunAsync();
        }

        public override String GetTaskDescription()
        {
            // Unlike the channel task, this text takes no arguments, so it is the same for every
            // device.
            return TaskResources.NodeServerDeviceReconnectServerTask_DeviceReconnectionNode;
        }

        public override string GetTaskOperationDescription()
        {
            // Returns the current stage id when progress has a non-empty one, otherwise the
            // general description.
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
                return GetTaskDescription();
            else
                return Progress.StageId;
        }
	}
}
