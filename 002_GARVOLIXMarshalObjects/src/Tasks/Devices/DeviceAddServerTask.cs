/*
 * Carries a request to add a collection of MarshalDevice objects to one server. The constructor
 * sets tracking, exception population and the send-on-server flag. The device collection and the
 * server id are serialized behind a "V0" mark. A clone copies the collection only for SendOnServer
 * but always keeps the server id. The only entry point is asynchronous and calls SetNetworkAsync
 * before starting. GetTaskOperationDescription turns progress stages into resource texts,
 * inserting the processed count for StageNext.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Devices
{
    [Serializable]
    public class DeviceAddServerTask : ClientServerBizTask
    {
        #region members

        public const string ID = "DeviceAddServerTask";
        public const string StageStart = "StageStart";
        public const string StageMakingDevices = "StageMakingDevices";
        public const string StagePingDevices = "StagePingDevices";
        public const string StageRunAdd = "StageRunAdd";
        public const string StageNext = "StageNext";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        /// <summary>
        /// Holds the caller's sequence object itself, not a copy; that object is what gets
        /// serialized and cloned.
        /// </summary>
        public IEnumerable<MarshalDevice> Devices { get; private set; }

        private const string VersionMark_V0 = "V0";
        #endregion

        #region Init

        public DeviceAddServerTask(string serverId, IEnumerable<MarshalDevice> devices)
            : base(ID, serverId)
        {
            Devices = devices;

            TrackMode = BpTrackMode.Track;
            PopulateExceptions = true;
            _sendOnServer = true;
        }
        #endregion

        #region Serialization, deserialization, cloninig

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            bw.Write(VersionMark_V0);
            // The whole sequence goes through WriteObject as one object, and DeserializeInternal
            // reads it back as an IEnumerable<MarshalDevice> at the same position.
            bw.WriteObject(Devices);
            bw.Write(_serverId);
        }

        protected DeviceAddServerTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            string version = br.ReadString();
            switch (version)
            {
                case VersionMark_V0:
                    Devices = br.ReadObject<IEnumerable<MarshalDevice>>();
                    // The server id follows the devices in the stream and must stay after them.
                    _serverId = br.ReadString();
                    break;
                default:
                    throw new DeserializeVersionException(GetType(), typeof(DeviceAddServerTask), version);
            }
        }

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new DeviceAddServerTask(this, cloneContext);
        }

        public DeviceAddServerTask(DeviceAddServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                // In other clone contexts Devices stays null in the copy, so only a SendOnServer
                // clone carries the devices.
                Devices = origin.Devices;
            }
            // Kept in every clone so progress texts that name the server still work.
            _serverId = origin._serverId;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// There is no synchronous counterpart; the caller gets back only the BpExecuteState from
        /// RunAsync.
        /// </summary>
        public static BpExecuteState RunAsync(string serverId, IEnumerable<MarshalDevice> devices)
        {
            var task = new DeviceAddServerTask(serverId, devices);
            task.SetNetworkAsync();
            return task.RunAsync();
        }

        #endregion

        #region BizTask overrides implementation

        public override string GetTaskDescription()
        {
            return TaskResources.DeviceAddServerTask_Caption;
        }

        public override string GetTaskOperationDescription()
        {
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }
            // Unlisted stage ids fall through to the raw id.
            switch (Progress.StageId)
            {
                case StageStart:
                    return string.Format(TaskResources.DeviceAddServerTask_StageStart, _serverId);
                case StageMakingDevices:
                    return TaskResources.DeviceAddServerTask_StageMakingDevices;
                case StagePingDevices:
                    return TaskResources.DeviceAddServerTask_StagePingDevices;
                case StageRunAdd:
                    return TaskResources.DeviceAddServerTask_StageRunAdd;
                case StageNext:
                    // ProcessedCount is inserted as is, without the one-based adjustment and cap
                    // that DeviceAddOneServerTask applies.
                    return string.Format(TaskResources.DeviceAddServerTask_StageNext, Progress.ProcessedCount, _serverId);
                case StageEnd:
                    return string.Format(TaskResources.DeviceAddServerTask_StageEnd, _serverId);
                case StageError:
                    return string.Format(TaskResources.DeviceAddServerTask_StageError, _serverId);
                default:
                    return Progress.StageId;
            }
        }
        #endregion
    }
}
