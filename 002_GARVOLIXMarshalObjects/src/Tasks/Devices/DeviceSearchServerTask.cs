/*
 * Carries a request to search devices from a server, with flags for SDK and ONVIF protocols, and
 * holds a list of MarshalDevice objects. The list starts empty. It is written behind a "V0" mark
 * as a count followed by each device, and rebuilt from that count on reading. Unlike the other
 * device tasks, the clone constructor copies every field in any clone context and shares the same
 * list instance with the origin. RunAsync calls SetNetworkAsync and then starts the task. Progress
 * stages map to resource texts naming the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Devices
{
    [Serializable]
    public class DeviceSearchServerTask : ClientServerBizTask
    {
        #region members

        /// <summary>
        /// Exposes the live list, not a copy, so callers read or change it directly; it starts
        /// empty rather than null.
        /// </summary>
        public List<MarshalDevice> Devices { get { return _devices; ; } }
        private List<MarshalDevice> _devices = new List<MarshalDevice>();

        public const string ID = "DeviceSearchServerTask";
        public const string StageStart = "StageStart";
        public const string StageNext = "StageNext";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        /// <summary>
        /// Public fields set by the constructor, serialized after the device list and copied in
        /// every clone.
        /// </summary>
        public bool UseSdkProtocol;
        public bool UseOnvifProtocol;

        private const string VersionMark_V0 = "V0";
        #endregion

        #region Init

        public DeviceSearchServerTask(string serverId, bool useSdkProtocol, bool useOnvifProtocol)
            : base(ID, serverId)
        {
            UseSdkProtocol = useSdkProtocol;
            UseOnvifProtocol = useOnvifProtocol;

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
            bw.Write(_serverId);
            // A null list is written as a count of zero, so after a round trip it comes back as an
            // empty list rather than null.
            if (Devices != null)
            {
                bw.Write(Devices.Count);
                // Enumerates a ToList copy, while the count written above comes from the list
                // itself.
                foreach (var device in Devices.ToList())
                {
                    bw.WriteObject(device);
                }
            }
            else
            {
                bw.Write(0);
            }
            bw.Write(UseSdkProtocol);
            bw.Write(UseOnvifProtocol);
        }

        protected DeviceSearchServerTask(SerializationInfo info, StreamingContext context)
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
                    _serverId = br.ReadString();
                    // The count sizes the new list up front; a count of zero gives an empty list
                    // and skips the loop.
                    var devCount = br.ReadInt32();
                    _devices = new List<MarshalDevice>(devCount);
                    for (int i = 0; i < devCount; i++)
                    {
                        var device = br.ReadObject<MarshalDevice>();
                        _devices.Add(device);
                    }
                    UseSdkProtocol = br.ReadBoolean();
                    UseOnvifProtocol = br.ReadBoolean();
                    break;
                default:
                    throw new DeserializeVersionException(GetType(), typeof(DeviceSearchServerTask), version);
            }
        }

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new DeviceSearchServerTask(this, cloneContext);
        }

        public DeviceSearchServerTask(DeviceSearchServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            _serverId = origin._serverId;
            // Assigns the same list reference, so the clone and the origin share one list and
            // additions through either are seen by both.
            _devices = origin._devices;

            // Unlike the other device tasks, these are copied regardless of clone context.
            UseSdkProtocol = origin.UseSdkProtocol;
            UseOnvifProtocol = origin.UseOnvifProtocol;
        }
        #endregion

        #region Public methods

        public static BpExecuteState RunAsync(string serverId, bool useSdkProtocol, bool useOnvifProtocol)
        {
            var task = new DeviceSearchServerTask(serverId, useSdkProtocol, useOnvifProtocol);
            task.SetNetworkAsync();
            return task.RunAsync();
        }
        #endregion

        #region BizTask override implementation

        public override string GetTaskDescription()
        {
            return TaskResources.DeviceSearchServerTask_Caption;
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
                    return string.Format(TaskResources.DeviceSearchServerTask_StageStart, _serverId);
                case StageNext:
                    // ProcessedCount is inserted as is, ahead of the server id.
                    return string.Format(TaskResources.DeviceSearchServerTask_StageNext, Progress.ProcessedCount, _serverId);
                case StageEnd:
                    return string.Format(TaskResources.DeviceSearchServerTask_StageEnd, _serverId);
                case StageError:
                    return string.Format(TaskResources.DeviceSearchServerTask_StageError, _serverId);
                default:
                    return Progress.StageId;
            }
        }
        #endregion
    }
}
