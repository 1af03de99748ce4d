/*
 * A serializable client-server task that carries a list of server ids and reports its progress by
 * stage id. RunSync runs it and returns the SynchronizationResult, while RunAsync switches it to
 * network-async mode and returns an execute state. Its own fields are written after the base class
 * data, behind a version mark, and are read back in the same order; any other mark is rejected.
 * GetTaskOperationDescription maps the current progress stage to a resource string, or to the text
 * set through SetTaskOperationDescription for the per-server and per-table stages.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Synchronization
{
    [Serializable]
    public class SynchronizationTask : ClientServerBizTask
    {
        public const string ID = "SynchronizationTask";

        /// <summary>
        /// Stage ids that GetTaskOperationDescription compares against Progress.StageId.
        /// </summary>
        public const string StageStart = "StageStart";
        public const string StageNextServer = "StageNextServer";
        public const string StageNextTable = "StageNextTable";
        public const string StageNextTableError = "StageNextTableError";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        /// <summary>
        /// Written first in this class's data, and DeserializeInternal throws on any other value,
        /// so a format change needs a new mark and a new read branch.
        /// </summary>
        private const string VersionMark_V0 = "V0";


        public BpResultData<SynchronizationResult> ResultEx
        {
            // Null when Result is missing or is not a BpResultData<SynchronizationResult>.
            get { return Result as BpResultData<SynchronizationResult>; }
        }


        public List<string> ServerIds = new List<string>();

        private string _taskOperationDescription = "";

        #region constructors
        public SynchronizationTask(string serverId, List<string> serverIds)
            : base(SynchronizationTask.ID, serverId)
        {
            // Keeps the caller's list reference rather than a copy.
            ServerIds = serverIds;

            _sendOnServer = true;

            PopulateExceptions = true;
            TrackMode = BpTrackMode.Track;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);
            {
                // The order here must match DeserializeInternal: mark, description, count, then
                // each id.
                bw.Write(VersionMark_V0);
                bw.Write(_taskOperationDescription);

                bw.Write(ServerIds.Count);
                foreach (string serverId in ServerIds)
                {
                    bw.Write(serverId);
                }
            }
        }

        protected SynchronizationTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);
            
            string versionMark = br.ReadString();
            if (versionMark == VersionMark_V0)
            {
                _taskOperationDescription = br.ReadString();

                int count = br.ReadInt32();
                // The count read from the stream becomes the list capacity, so a negative count
                // makes the List constructor throw ArgumentOutOfRangeException, and zero gives an
                // empty list.
                ServerIds = new List<string>(count);
                for (int i = 0; i < count; i++)
                {
                    ServerIds.Add(br.ReadString());
                }
            }
            else
            {
                throw new DeserializeVersionException(this.GetType(), typeof(SynchronizationTask), versionMark);
            }
        }

        #endregion
        #region cloning
        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new SynchronizationTask(this, cloneContext);
        }

        public SynchronizationTask(SynchronizationTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // The server list is carried over, by reference, only in the SendOnServer context. In
            // other contexts the clone keeps the empty list from the field initializer. The
            // description is copied in every context.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                ServerIds = origin.ServerIds;
            }

            _taskOperationDescription = origin._taskOperationDescription;
        }

        #endregion

        public static SynchronizationResult RunSync(string serverId, List<string> serverIds)
        {
            var task = new SynchronizationTask(serverId, serverIds);
            var result = task.Run<SynchronizationTask>();
            // Depends on ResultEx being non-null, which needs the run to produce a
            // BpResultData<SynchronizationResult>.
            return result.ResultEx.ResultObject;
        }

        public static BpExecuteState RunAsync(string serverId, List<string> serverIds)
        {
            var task = new SynchronizationTask(serverId, serverIds);
            // Network-async mode is set before RunAsync starts the task.
            task.SetNetworkAsync();
            return task.RunAsync();
        }

        public void SetTaskOperationDescription(string taskOperationDescription)
        {
            _taskOperationDescription = taskOperationDescription;
        }

        public override string GetTaskDescription()
        {
            return TaskResources.SynchronizationTaskCation;
        }

        public override string GetTaskOperationDescription()
        {
            // With no progress or an empty stage id, the task caption is returned.
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
                return GetTaskDescription();

            switch (Progress.StageId)
            {
                case StageStart: return TaskResources.SynchronizationTask_Start;
                case StageEnd: return TaskResources.SynchronizationTask_End;
                case StageError: return TaskResources.SynchronizationTask_Error;
                // All three stages return the caller-set text, which is an empty string until
                // SetTaskOperationDescription is called.
                case StageNextServer:
                case StageNextTable:
                case StageNextTableError:
                    return _taskOperationDescription;

                default:
                    // An unrecognised stage id is shown as it stands.
                    return Progress.StageId;
            }
        }
    }
}
