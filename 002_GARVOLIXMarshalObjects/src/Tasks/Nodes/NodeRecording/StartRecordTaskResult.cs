/*
 * Wraps a StartRecordProgressData as the task's result, so the final result carries the same
 * recording fields as the progress reports. The data is built either from the given state or
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording
{
    [Serializable]
    public class StartRecordTaskResult : BpResultData<StartRecordProgressData>
    {
        public StartRecordTaskResult(bool isRecording, bool isError, Guid channelGuid, string path, List<MarshalRecordEventType> types)
            : base(new StartRecordProgressData(isRecording, isError, channelGuid, path, types))
        {
            
        }

        /// <summary>
        /// NodeServerStartRecordTask.GetResultInstance creates this empty form.
        /// </summary>
        public StartRecordTaskResult()
            : base(new StartRecordProgressData())
        {

        }

        public StartRecordTaskResult(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
