/*
 * Carries a request to add devices to a given server from hand-entered addresses and ports, with
 * login choices, RTSP and SDK control flags and a device config server Guid. The constructor sets
 * tracking, exception population and the send-on-server flag. SerializeInternal and
 * DeserializeInternal move every input plus the server id behind a "V0" mark in one fixed order,
 * and the clone constructor copies the inputs only for SendOnServer. RunAsync calls
 * SetNetworkAsync before starting the task. GetTaskOperationDescription maps progress stages to
 * resource texts, several of them shared with DeviceAddServerTask.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Devices
{
    [Serializable]
    public class DeviceAddManualServerTask : ClientServerBizTask
    {
        #region fields and properties

        public const string ID = "DeviceAddManualServerTask";
        public const string StageStart = "StageStart";
        public const string StageMakingDevices = "StageMakingDevices";
        public const string StagePingDevices = "StagePingDevices";
        public const string StageRunAdd = "StageRunAdd";
        public const string StageNext = "StageNext";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Public fields, unlike the private-set properties below, so they can be changed after
        /// construction; both are still serialized and cloned.
        /// </summary>
        public Guid DeviceConfigServerGuid;
        public bool UseSdkControlProtocol;

        /// <summary>
        /// IpAddresses and Ports are each kept as a single string exactly as given; this class
        /// neither splits nor checks them.
        /// </summary>
        public string IpAddresses { get; private set; }
        public string Ports { get; private set; }
        public bool UseSpecifiedLogin { get; private set; }
        public bool UseRtsp { get; private set; }
        public string Login { get; private set; }
        public string Password { get; private set; }

        #endregion

        #region Init

        public DeviceAddManualServerTask(string serverId, string ipAddresses, string ports, bool useSpecifiedLogin, bool useRtsp,
            string login, string password, Guid deviceConfigServerGuid, bool useSdkControlProtocol)
            : base(ID, serverId)
        {
            IpAddresses = ipAddresses;
            Ports = ports;
            UseSpecifiedLogin = useSpecifiedLogin;
            UseRtsp = useRtsp;
            Login = login;
            Password = password;
            DeviceConfigServerGuid = deviceConfigServerGuid;
            UseSdkControlProtocol = useSdkControlProtocol;

            TrackMode = BpTrackMode.Track;
            PopulateExceptions = true;
            // Set on the base field directly; every ClientServerBizTask constructor in this
            // document sets the same flag.
            _sendOnServer = true;
        }

        #endregion

        #region ITask implementation

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // The writes from here on must stay in step with the reads in DeserializeInternal:
            // nine values in a fixed order, with the server id after the login data.
            bw.Write(VersionMark_V0);
            bw.Write(IpAddresses);
            bw.Write(Ports);
            bw.Write(UseSpecifiedLogin);
            bw.Write(UseRtsp);
            bw.Write(Login);
            bw.Write(Password);
            // _serverId belongs to the base class but is written here as well, and
            // DeserializeInternal reads it back at this same position.
            bw.Write(_serverId);
            bw.Write(DeviceConfigServerGuid);
            bw.Write(UseSdkControlProtocol);
        }

        protected DeviceAddManualServerTask(SerializationInfo info, StreamingContext context)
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
                    IpAddresses = br.ReadString();
                    Ports = br.ReadString();
                    UseSpecifiedLogin = br.ReadBoolean();
                    UseRtsp = br.ReadBoolean();
                    Login = br.ReadString();
                    Password = br.ReadString();
                    _serverId = br.ReadString();
                    DeviceConfigServerGuid = br.ReadGuid();
                    UseSdkControlProtocol = br.ReadBoolean();
                    break;
                default:
                    // Reached for any mark other than "V0"; nothing after the mark has been read
                    // at that point.
                    throw new DeserializeVersionException(GetType(), typeof(DeviceAddManualServerTask), version);
            }
        }

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new DeviceAddManualServerTask(this, cloneContext);
        }

        public DeviceAddManualServerTask(DeviceAddManualServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // The request inputs are copied only when cloning for SendOnServer; in other contexts
            // the copy keeps their defaults.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                IpAddresses = origin.IpAddresses;
                Ports = origin.Ports;
                UseSpecifiedLogin = origin.UseSpecifiedLogin;
                UseRtsp = origin.UseRtsp;
                Login = origin.Login;
                Password = origin.Password;
                DeviceConfigServerGuid = origin.DeviceConfigServerGuid;
                UseSdkControlProtocol = origin.UseSdkControlProtocol;
            }
            // The server id is copied in every clone context, so progress texts that name the
            // server keep working on any copy.
            _serverId = origin._serverId;
        }

        public static void RunSync(string serverId, string ipAddresses, string ports, bool useSpecifiedLogin, bool useRtsp, 
            string login, string password, Guid deviceConfigServerGuid, bool useSdkControlProtocol)
        {
            var task = new DeviceAddManualServerTask(serverId, ipAddresses, ports, useSpecifiedLogin, useRtsp, login, password, deviceConfigServerGuid, useSdkControlProtocol);
            task.Run<DeviceAddManualServerTask>();
        }

        public static BpExecuteState RunAsync(string serverId, string ipAddresses, string ports, bool useSpecifiedLogin, bool useRtsp, 
            string login, string password, Guid deviceConfigServerGuid, bool useSdkControlProtocol)
        {
            var task = new DeviceAddManualServerTask(serverId, ipAddresses, ports, useSpecifiedLogin, useRtsp, login, password, deviceConfigServerGuid, useSdkControlProtocol);
            // SetNetworkAsync is called before RunAsync, in the same order as in the other device
            // tasks' RunAsync methods.
            task.SetNetworkAsync();
            return task.RunAsync();
        }

        public override string GetTaskDescription()
        {
            return TaskResources.DeviceAddManualServerTask_Caption;
        }

        public override string GetTaskOperationDescription()
        {
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }
            // Stages that name the server format _serverId into the resource text.
            // StageMakingDevices, StagePingDevices and StageRunAdd reuse DeviceAddServerTask texts
            // that take no argument. An unknown stage is returned as its raw id.
            switch (Progress.StageId)
            {
                case StageStart:
                    return string.Format(TaskResources.DeviceAddManualServerTask_StageStart, _serverId);
                case StageMakingDevices:
                    return TaskResources.DeviceAddServerTask_StageMakingDevices;
                case StagePingDevices:
                    return TaskResources.DeviceAddServerTask_StagePingDevices;
                case StageRunAdd:
                    return TaskResources.DeviceAddServerTask_StageRunAdd;
                case StageNext:
                    return string.Format(TaskResources.DeviceAddManualServerTask_StageNext, _serverId);
                case StageEnd:
                    return string.Format(TaskResources.DeviceAddManualServerTask_StageEnd, _serverId);
                case StageError:
                    return string.Format(TaskResources.DeviceAddManualServerTask_StageError, _serverId);
                default:
                    return Progress.StageId;
            }
        }
        #endregion
    }
}
