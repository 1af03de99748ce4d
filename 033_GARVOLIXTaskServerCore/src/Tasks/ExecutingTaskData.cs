using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Copy of an executing root task with the flags that say who may ask for its status: tracked
    /// or logged, monitored, requestable. The flags follow the rules of TaskStatusData.
    /// </summary>
    public class ExecutingTaskData
    {
        public BizTask Task { get; private set; }
        public BpTrackMode TrackMode { get; private set; }
        public bool IsMonitored { get; private set; }
        public bool IsRequestable { get; private set; }

        public ExecutingTaskData(BizTask task)
        {
            var statusData = new TaskStatusData(task, null);
            Task = task;
            TrackMode = statusData.TrackMode;
            IsMonitored = statusData.IsMonitored;
            IsRequestable = statusData.IsRequestable;
        }

        /// <summary>
        /// True when the task is tracked or logged, monitored or requestable.
        /// </summary>
        public bool IsAskable
        {
            get { return TrackMode.HasTrackOrLog() || IsMonitored || IsRequestable; }
        }
    }
}
