/*
 * Client-server task that asks the server identified by serverId to try defining a device,
 * carrying the device and a force flag and returning a DeviceTryDefineResult inside BpResultData.
 * The constructor turns on tracking with logging and exception population and marks the task for
 * sending to the server. Serialization writes the base data first and then this class's own "V0"
 * block, and deserialization reads them back in the same order. RunSync builds and runs the task
 * and returns the unwrapped result. RunAsync switches the task to network-async mode before
 * starting it and returns the execution state. Operation text comes from the current progress
 * stage id.
 */
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Devices
{
    [Serializable]
    public class DeviceTryDefineServerTask : ClientServerBizTask
    {
        /// <summary>
        /// Passed to the base constructor as the task identifier.
        /// </summary>
        public const string ID = "DeviceTryDefineServerTask";

        /// <summary>
        /// These ids are compared against Progress.StageId in GetTaskOperationDescription to pick
        /// the display text.
        /// </summary>
        public const string StageStart = "StageStart";
        public const string StageTryDefine = "StageTryDefine";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        private const string VersionMark_V0 = "V0";

        public MarshalDevice UpdatingDevice { get; private set; }
        public bool ForceUpdate { get; private set; }
        /// <summary>
        /// Yields null whenever Result is absent or holds a different result type.
        /// </summary>
        public BpResultData<DeviceTryDefineResult> ResultEx 
        { 
            get 
            {
                return Result as BpResultData<DeviceTryDefineResult>; 
            }
        }

        #region Constructors

        public DeviceTryDefineServerTask(string serverId, MarshalDevice updatingDevice, bool forceUpdate = false)
            : base(DeviceTryDefineServerTask.ID, serverId)
		{
            UpdatingDevice = updatingDevice;
            ForceUpdate = forceUpdate;

			this.TrackMode = BpTrackMode.TrackAndLog;
            this.PopulateExceptions = true;

			this._sendOnServer = true;
		}
        #endregion Constructors
		
        #region Serialization

        /// <summary>
        /// The base block comes first; DeserializeInternal must read in this same order, base then
        /// mark, server id, device, flag.
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            bw.Write(VersionMark_V0);
            bw.Write(_serverId);
            bw.WriteObject(this.UpdatingDevice);
            bw.Write(this.ForceUpdate);
        }

        protected DeviceTryDefineServerTask(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

			string versionMark = br.ReadString();

            switch (versionMark)
            {
                case VersionMark_V0:
                    _serverId = br.ReadString();
                    this.UpdatingDevice = br.ReadObject<MarshalDevice>();
                    this.ForceUpdate = br.ReadBoolean();
                    break;

				default:
					throw new DeserializeVersionException(this.GetType(), typeof(DeviceTryDefineServerTask), versionMark);
            }

        }
        #endregion Serialization

        #region Clone

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new DeviceTryDefineServerTask(this, cloneContext);
        }

        public DeviceTryDefineServerTask(DeviceTryDefineServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // Only the SendOnServer context copies the device and the force flag; in every other
            // context they stay null and false.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                this.UpdatingDevice = origin.UpdatingDevice;
                this.ForceUpdate = origin.ForceUpdate;
            }

            // The server id is copied in every context, so GetTaskOperationDescription can still
            // format stage texts on a copy.
            _serverId = origin._serverId;
        }
        #endregion Clone

        public static DeviceTryDefineResult RunSync(string serverId, MarshalDevice updatingDevice, bool forceUpdate)
        {
            var task = new DeviceTryDefineServerTask(serverId, updatingDevice, forceUpdate);
            // Run<T> returns the finished task; if ResultEx is null, this member access throws.
            return task.Run<DeviceTryDefineServerTask>().ResultEx.ResultObject;
        }

        public static BpExecuteState RunAsync(string serverId, MarshalDevice updatingDevice, bool forceUpdate)
        {
            var task = new DeviceTryDefineServerTask(serverId, updatingDevice, forceUpdate);

            // Must be called before RunAsync so the task starts in network-async mode.
            task.SetNetworkAsync();
            return task.RunAsync();
        }

        #region Impementation of IBpTaskFacility

        public override string GetTaskDescription()
        {
            return TaskResources.DeviceTryUpdateServerTask_Caption;
        }
        public override string GetTaskOperationDescription()
        {
            // With no progress or an empty stage id, the general caption is shown; a stage id that
            // matches no known constant is returned as is.
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
                return GetTaskDescription();

            switch (Progress.StageId)
            {
                case StageStart:
                    return string.Format(TaskResources.DeviceTryUpdateServerTask_StageStart, _serverId);
                case StageTryDefine:
                    return TaskResources.DeviceTryUpdateServerTask_StageTryDefine;
                case StageEnd:
                    return string.Format(TaskResources.DeviceTryUpdateServerTask_StageEnd, _serverId);
                case StageError:
                    return string.Format(TaskResources.DeviceTryUpdateServerTask_StageError, _serverId);
            }

            return Progress.StageId;
        }
        #endregion Impementation of IBpTaskFacility
    }


    /// <summary>
    /// Outcome of a device define attempt; its values are set only through the constructor, and the
    /// warnings sequence is kept as passed.
    /// </summary>
    [Serializable]
    public class DeviceTryDefineResult
    {
        public bool CanUpdate { get; private set; }
        public bool DeviceExists { get; private set; }
        public bool ConnectionSuccess { get; private set; }
        public IEnumerable<string> CompatabilityWarnings { get; private set; }
        public bool UpdateSuccess { get; private set; }

        public DeviceTryDefineResult(bool canUpdate, bool deviceExists, bool connectSuccess, IEnumerable<string> warnings, bool updateSuccess)
        {
            CanUpdate = canUpdate;
            DeviceExists = deviceExists;
            ConnectionSuccess = connectSuccess;
            CompatabilityWarnings = warnings;
            UpdateSuccess = updateSuccess;
        }
    }
}
