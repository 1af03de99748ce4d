/*
 * Carries a request to add one MarshalDevice to a server, with manual, login and SDK control
 * flags. The constructor rejects a null device and precomputes two display names: the device as
 * Ip:Port, and the server by display name or id. Those names are serialized and copied into every
 * clone so progress texts can use them. Inputs are written behind a "V0" mark in one fixed order,
 * and the clone constructor copies them only for SendOnServer. RunSync returns what Run yields,
 * while RunAsync calls SetNetworkAsync first and then starts the task.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Devices
{
    [Serializable]
    public class DeviceAddOneServerTask : ClientServerBizTask
    {
        #region members

        public const string ID = "DeviceAddOneServerTask";
        public const string StageStart = "StageStart";
        public const string StageNext = "StageNext";
        public const string StageEnd = "StageEnd";
        public const string StageEndFail = "StageEndFail";
        public const string StageError = "StageError";

        public MarshalDevice Device { get; private set; }
        public bool IsManual { get; private set; }
        public bool IsLoginDevice { get; private set; }
        public bool UseSdkControlProtocol;

        private string _deviceName;
        private string _serverName;

        private const string VersionMark_V0 = "V0";
        #endregion

        #region Init

        /// <summary>
        /// With only a server id and a device given, the defaults make the request non-manual,
        /// without device login, and with the SDK control protocol on.
        /// </summary>
        public DeviceAddOneServerTask(string serverId, MarshalDevice device, bool isManual = false, bool isLoginDevice = false, bool useSdkControlProtocol = true)
            : base(ID, serverId)
        {
            // A null device fails here with a BusinessLogicException before any field is set,
            // since the display names below read device.Ip, device.Port and device.Server.
            if (device == null)
            {
                throw new BusinessLogicException(TaskResources.DeviceAddOneServerTask_DeviceNotFound);
            }

            Device = device;
            IsManual = isManual;
            IsLoginDevice = isLoginDevice;
            UseSdkControlProtocol = useSdkControlProtocol;
            // Built once here, so later changes to the device's Ip or Port do not show in progress
            // texts; the format puts Ip, a colon, then Port.
            _deviceName = string.Format("{0}:{1}", device.Ip, device.Port);
            // Falls back to the raw server id when the device carries no Server object.
            _serverName = device.Server != null
                              ? device.Server.DisplayName
                              : _serverId;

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
            bw.WriteObject(Device);
            bw.Write(IsManual);
            bw.Write(IsLoginDevice);
            // Besides the inputs, the server id and both derived names are written too, because a
            // deserialized task does not pass through the main constructor to rebuild them.
            bw.Write(_serverId);
            bw.Write(_deviceName);
            bw.Write(UseSdkControlProtocol);
            bw.Write(_serverName);
        }

        protected DeviceAddOneServerTask(SerializationInfo info, StreamingContext context)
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
                    Device = br.ReadObject<MarshalDevice>();
                    IsManual = br.ReadBoolean();
                    IsLoginDevice = br.ReadBoolean();
                    // The reads mirror the writes one for one; moving UseSdkControlProtocol or
                    // _serverName would shift every later value.
                    _serverId = br.ReadString();
                    _deviceName = br.ReadString();
                    UseSdkControlProtocol = br.ReadBoolean();
                    _serverName = br.ReadString();
                    break;
                default:
                    throw new DeserializeVersionException(GetType(), typeof(DeviceAddOneServerTask), version);
            }
        }

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new DeviceAddOneServerTask(this, cloneContext);
        }

        public DeviceAddOneServerTask(DeviceAddOneServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                Device = origin.Device;
                IsManual = origin.IsManual;
                IsLoginDevice = origin.IsLoginDevice;
                UseSdkControlProtocol = origin.UseSdkControlProtocol;
            }
            // The server id and both display names are copied in every clone context, while the
            // device and flags are copied only for SendOnServer.
            _serverId = origin._serverId;
            _deviceName = origin._deviceName;
            _serverName = origin._serverName;
        }
        #endregion

        #region Public methods

        public static BizTask RunSync(string serverId, MarshalDevice device, bool isManual = false, bool isLoginDevice = false, bool useSdkControlProtocol = true)
        {
            var task = new DeviceAddOneServerTask(serverId, device, isManual, isLoginDevice, useSdkControlProtocol);
            // Returns whatever Run hands back, typed as BizTask, with no result unwrapping.
            return task.Run();
        }

        public static BpExecuteState RunAsync(string serverId, MarshalDevice device, bool isManual = false, bool isLoginDevice = false, bool useSdkControlProtocol = true)
        {
            var task = new DeviceAddOneServerTask(serverId, device, isManual, isLoginDevice, useSdkControlProtocol);
            task.SetNetworkAsync();
            return task.RunAsync();
        }
        #endregion

        #region BizTask override implementation

        public override string GetTaskDescription()
        {
            return TaskResources.DeviceAddOneServerTask_Caption;
        }

        public override string GetTaskOperationDescription()
        {
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }
            switch (Progress.StageId)
            {
                case StageStart:
                    return string.Format(TaskResources.DeviceAddOneServerTask_StageStart, _deviceName, _serverName);
                case StageNext:
                    {
                        // Turns the zero-based processed count into a one-based position and caps
                        // it at the total: with 2 of 5 processed it shows 3, and with 5 of 5 it
                        // shows 5, not 6.
                        var i = Progress.ProcessedCount + 1;
                        if (i > Progress.TotalCount) i = Progress.TotalCount;
                        return string.Format(TaskResources.DeviceAddOneServerTask_StageNext, _deviceName, _serverName, i);
                    }
                case StageEnd:
                    return string.Format(TaskResources.DeviceAddOneServerTask_StageEnd, _deviceName, _serverName);
                case StageEndFail:
                    return string.Format(TaskResources.DeviceAddOneServerTask_StageEndFail, _deviceName, _serverName);
                case StageError:
                    return string.Format(TaskResources.DeviceAddOneServerTask_StageError, _deviceName, _serverName);
                // Any stage id not listed above is shown raw.
                default:
                    return Progress.StageId;
            }
        }
        #endregion
    }
}
