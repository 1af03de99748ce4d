/*
 * Pairs a task with its serialized form and status flags. The public constructor derives the flags
 * from the task. A task whose status is Completed gets no tracking and is neither monitored nor
 * requestable, and any other task copies TrackMode and IsRequestable from itself.
 * CreateForComplete builds the completed form whatever the task's actual status and serializes the
 * task itself.
 */
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    public struct TaskStatusData
    {
        public BizTask Task;
        public byte[] SerializedTask;
        public BpTrackMode TrackMode;
        
        public bool IsMonitored;
        public bool IsCompleted;
        public bool IsRequestable;

        public TaskStatusData(BizTask task, byte[] serializedTask)
        {
            Task = task;
            SerializedTask = serializedTask;
            IsCompleted = (task.Status == BpStatus.Completed);

            if (IsCompleted)
            {
                TrackMode = BpTrackMode.None;
                IsMonitored = false;
                IsRequestable = false;
            }
            else
            {
                TrackMode = Task.TrackMode;
                IsMonitored = ShouldBeMonitored(task);
                IsRequestable = Task.IsRequestable;
            }
        }

        public static TaskStatusData CreateForComplete(BizTask task)
        {
            return new TaskStatusData(task);
        }

        private TaskStatusData(BizTask task)
        {
            Task = task;
            SerializedTask = TaskSerializer.GetByteArrayFromTask((Task));
            IsCompleted = true;
            TrackMode = BpTrackMode.None;
            IsMonitored = false;
            IsRequestable = false;
        }

        /// <summary>
        /// True only when this task was aborted (its result is interrupted) and some descendant, at
        /// any depth, was also aborted and itself has an aborted descendant. A leaf therefore always yields false.
        /// </summary>
        private static bool ShouldBeMonitored(BizTask task)
        {
            // A task with a null result, or one not interrupted, returns false without visiting
            // its children.
            var _result = (task.Result != null && task.Result.IsInterrupted);

            if(!_result)
                return false;

            foreach (var child in task.ChildTasks)
            {
                if(ShouldBeMonitored(child))
                    return true;
            }

            return false;
        }
    }
}
