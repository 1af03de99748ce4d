/*
 * Client-server business task that carries one MarshalDevice. It sets _sendOnServer and
 * PopulateExceptions and uses a hidden track mode. RunSync and RunAsync build the task and start
 * it; the async path first switches to network async mode and returns a BpExecuteState to wait on.
 * Serialization appends a version tag and the device after the base class data, and
 * deserialization reads them back in that order. GetTaskOperationDescription maps the progress
 * stage id to display text.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Devices
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.MarshalObjects.Tasks.Resources;

    [Serializable]
    public class DeviceReconnectServerTask : ClientServerBizTask
    {
        #region Constants: Public

        /// <summary>
        /// Task id passed to the base constructor together with the device's server id.
        /// </summary>
        public const string ID = "DeviceReconnectServerTask";

        public const string StageStart = "StageStart";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        #endregion


        #region Constants: Private

        private const string VersionMark_V0 = "V0";

        #endregion

        #region Properties: Public

        public MarshalDevice Device;

        #endregion

        #region Constructors: Public

        /// <summary>
        /// The device and its Server must be non-null, since the server id is read before the
        /// constructor body runs.
        /// </summary>
        public DeviceReconnectServerTask(MarshalDevice device) : base(ID, device.Server.ServerId)
        {
            Device = device;
            _sendOnServer = true;
            PopulateExceptions = true;
            TrackMode = BpTrackMode.Hidden;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // Версия
            bw.Write(VersionMark_V0);

            bw.WriteObject(Device);
        }

        #endregion

        #region Methods: Deserialization

        protected DeviceReconnectServerTask(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            string versionMark = br.ReadString();
            if (versionMark == VersionMark_V0)
            {
                Device = br.ReadObject<MarshalDevice>();
            }
            else
            {
                // Any tag other than V0 stops deserialization with DeserializeVersionException,
                // which names the actual type, the expected type and the tag read.
                throw new DeserializeVersionException(base.GetType(), typeof(DeviceReconnectServerTask), versionMark);
            }
        }

        #endregion

        #endregion

        #region Methods: Public

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new DeviceReconnectServerTask(this, cloneContext);
        }

        public DeviceReconnectServerTask(DeviceReconnectServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // Only a SendOnServer clone copies the device reference; in other contexts Device
            // stays null in the copy.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                Device = origin.Device;
            }
        }

        public static void RunSync(MarshalDevice device)
        {
            var task = new DeviceReconnectServerTask(device);
            task.Run();
        }

        public static BpExecuteState RunAsync(MarshalDevice device)
        {
            var task = new DeviceReconnectServerTask(device);
            task.SetNetworkAsync();

            return task.RunAsync();
        }


        public override string GetTaskDescription()
        {
            return TaskResources.DeviceReconnectServerTask_Caption;
        }

        public override string GetTaskOperationDescription()
        {
            // With no progress or an empty stage id, the task caption is returned. An unknown
            // stage id, for example "Connecting", is returned as it is.
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }

            switch (Progress.StageId)
            {
                case StageStart:
                    return TaskResources.DeviceReconnectServerTask_StageStart;
                case StageEnd:
                    return TaskResources.DeviceReconnectServerTask_StageEnd;
                case StageError:
                    return TaskResources.DeviceReconnectServerTask_StageError;
                default:
                    return Progress.StageId;
            }
        }

        #endregion
    }
}
