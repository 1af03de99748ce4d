using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// The latest task statuses each satellite reported in its track-tasks message, and the time
    /// mark to send back so that it reports only tasks completed after it. Потокобезопасный класс.
    /// </summary>
    public class SatelliteTaskStatusCache
    {
        public static readonly SatelliteTaskStatusCache Instance = new SatelliteTaskStatusCache();

        private readonly object _lock = new object();
        private readonly Dictionary<string, List<TaskStatusData>> _tasks = new Dictionary<string, List<TaskStatusData>>();
        private readonly Dictionary<string, DateTime> _timeMarks = new Dictionary<string, DateTime>();

        private SatelliteTaskStatusCache()
        {
        }

        /// <summary>
        /// The limit the node returned with its last message; DateTime.MinValue for a node not heard
        /// from, or cleared, so that it reports everything again.
        /// </summary>
        public DateTime GetTimeMarkToSendMessage(string nodeName)
        {
            lock (_lock)
            {
                DateTime mark;
                return _timeMarks.TryGetValue(nodeName, out mark) ? mark : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Replaces the node's tasks with the ones it has just reported and keeps its next time mark;
        /// the completed ones are handed to the senders waiting for them.
        /// </summary>
        public void UpdateCache(string nodeName, List<byte[]> serializedTasks, DateTime nextLimitOfCompleted)
        {
            var tasks = new List<TaskStatusData>();
            if (serializedTasks != null)
            {
                foreach (var serializedTask in serializedTasks)
                {
                    var task = TaskSerializer.GetTaskFromByteArray(serializedTask);
                    // A completed task wakes the sender waiting for it.
                    if (task.Status == BpStatus.Completed)
                        NonImmediateTaskSender.Instance.TaskCompleted(nodeName, task);
                    tasks.Add(new TaskStatusData(task, serializedTask));
                }
            }

            lock (_lock)
            {
                _tasks[nodeName] = tasks;
                _timeMarks[nodeName] = nextLimitOfCompleted;
            }
        }

        /// <summary>
        /// Forgets the node's tasks and time mark.
        /// </summary>
        public void ClearCache(string nodeName)
        {
            lock (_lock)
            {
                _tasks.Remove(nodeName);
                _timeMarks.Remove(nodeName);
            }
        }

        /// <summary>
        /// The tasks of all satellites, as a new list.
        /// </summary>
        public List<TaskStatusData> GetSatelliteTasks()
        {
            lock (_lock)
            {
                return _tasks.Values.SelectMany(list => list).ToList();
            }
        }
    }
}
