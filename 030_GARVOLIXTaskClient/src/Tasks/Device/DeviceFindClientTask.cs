/*
 * Defines a serializable business task that carries a server id and two protocol flags for a
 * device search. The static RunAsync builds an instance and starts it through the base class.
 * Clone copies the three settings through the copy constructor. The custom binary methods write
 * and read those settings after the base data, behind a version mark. While the task runs, the
 * operation description shows the current progress stage id when one is set.
 */
#region

using System;
using System.IO;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskClient.Core;

#endregion

namespace GARVOLIX.TaskClient.Tasks.Device
{
    [Serializable]
    public class DeviceFindClientTask : BizTask
    {
        #region Fields

        /// <summary>
        /// Passed to the base constructor as the task's identifier.
        /// </summary>
        public const string ID = "DeviceFindClientTask";

        public const string StageStart = "StageStart";
        public const string StageNext = "StageNext";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        /// <summary>
        /// DeserializeInternal accepts only this mark, so changing the field layout needs a new
        /// mark and a branch that reads it.
        /// </summary>
        private const string VersionMark_V0 = "V0";
        public string ServerId;
        public bool UseSdkProtocol;
        public bool UseOnvifProtocol;
        #endregion

        #region Constructors and Destructors

        public DeviceFindClientTask(string serverId, bool useSdkProtocol, bool useOnvifProtocol)
            : base(ID)
        {
            ServerId = serverId;
            UseSdkProtocol = useSdkProtocol;
            UseOnvifProtocol = useOnvifProtocol;
            TrackMode = BpTrackMode.Track;
            PopulateExceptions = true;
        }

        #endregion

        #region Public Methods and Operators

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new DeviceFindClientTask(this, cloneContext);
        }

        public DeviceFindClientTask(DeviceFindClientTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // Every clone context carries the search settings.
            ServerId = origin.ServerId;
            UseSdkProtocol = origin.UseSdkProtocol;
            UseOnvifProtocol = origin.UseOnvifProtocol;
        }


        /// <summary>
        /// Builds a task with the given settings and returns the state produced by the instance's
        /// RunAsync.
        /// </summary>
        public static BpExecuteState RunAsync(string serverId, bool useSdkProtocol, bool useOnvifProtocol)
        {
            var task = new DeviceFindClientTask(serverId, useSdkProtocol, useOnvifProtocol);
            return task.RunAsync();
        }

        public override string GetTaskDescription()
        {
            return TaskResources.DeviceFindClientTask_Caption;
        }

        public override string GetTaskOperationDescription()
        {
            // Falls back to the caption when there is no progress object or its stage id is null
            // or empty.
            if (Progress != null && !string.IsNullOrEmpty(Progress.StageId))
            {
                return Progress.StageId;
            }
            return GetTaskDescription();
        }

        #endregion

        #region Methods

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);


            // The mark is read before the fields, mirroring SerializeInternal's order: mark,
            // server id, the SDK flag, then the ONVIF flag.
            var version = br.ReadString();
            if (version == VersionMark_V0)
            {
                ServerId = br.ReadString();
                UseSdkProtocol = br.ReadBoolean();
                UseOnvifProtocol = br.ReadBoolean();
            }
            else
            {
                // Any other mark stops deserialization with an exception instead of reading fields
                // in an unknown layout.
                throw new DeserializeVersionException(GetType(), typeof (DeviceAddManualClientTask), version);
            }
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Base data is written first so that DeserializeInternal, which reads the base first,
            // stays aligned with the stream.
            base.SerializeInternal(bw);

            ((BinaryWriter) bw).Write(VersionMark_V0);
            ((BinaryWriter) bw).Write(ServerId);
            ((BinaryWriter) bw).Write(UseSdkProtocol);
            ((BinaryWriter) bw).Write(UseOnvifProtocol);
        }

        /// <summary>
        /// Serialization constructor that hands all work to the base and sets none of the three
        /// search fields itself.
        /// </summary>
        protected DeviceFindClientTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        #endregion
    }
}
