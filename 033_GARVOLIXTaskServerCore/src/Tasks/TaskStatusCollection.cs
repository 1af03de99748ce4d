/*
 * Tracks tasks per user login. TaskExecutionData captures a task's id, owner, type, tracking mode
 * and serialized bytes. TaskStatusCollection files these records in a map from login to task id.
 * Logins compare case-insensitively, null or blank logins share the empty-string bucket, and the
 * collection has no locking of its own.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    public class TaskExecutionData
    {
        public Byte[] SerializedTask;
        public string TaskType;
        public string UserLogin;
        public Guid TaskId;
        public BpTrackMode TrackMode;
        public DateTime CompleteTime = DateTime.MinValue;
        public BizTask Task;

        /// <summary>
        /// Serializes the task at once, so every record built this way pays for a full
        /// serialization.
        /// </summary>
        public TaskExecutionData(BizTask task) : this(task, TaskSerializer.GetByteArrayFromTask((task)))
        {
        }

        public TaskExecutionData(BizTask task, Byte[] serializedTask)
        {
            TaskType = task.TaskTypeId;
            UserLogin = task.ContextData.UserLogin;
            TaskId = task.Id;
            TrackMode = task.TrackMode;
            Task = task;

            if (serializedTask != null)
                SerializedTask = serializedTask;
        }

        /// <summary>
        /// Builds a record for a task known only in serialized form; TaskType, TrackMode and Task
        /// stay at their default values.
        /// </summary>
        public TaskExecutionData(Guid taskId, string userLogin, DateTime completeTime, Byte[] serializedTask)
        {
            TaskId = taskId;
            UserLogin = userLogin;
            CompleteTime = completeTime;
            SerializedTask = serializedTask;
        }
    }

    public class TaskStatusCollection
    {
        private Dictionary<string, Dictionary<Guid, TaskExecutionData>> _task;

        public TaskStatusCollection()
        {
            _task = new Dictionary<string, Dictionary<Guid, TaskExecutionData>>(StringComparer.OrdinalIgnoreCase);
        }

        public void AddTask(BizTask task)
        {
            AddTask(new TaskExecutionData(task));
        }

        public void AddTask(TaskExecutionData ped)
        {
            var _user = ped.UserLogin;

            if (String.IsNullOrWhiteSpace(_user))
                _user = String.Empty;

            Dictionary<Guid, TaskExecutionData> _users;
            
            if (!_task.TryGetValue(_user, out _users))
            {
                _users = new Dictionary<Guid, TaskExecutionData>();
                _task.Add(_user, _users);
            }

            // Throws ArgumentException if the same task id is already filed for this login.
            _users.Add(ped.TaskId, ped);
        }

        public void RemoveTask(TaskExecutionData ped)
        {
            var _user = ped.UserLogin;

            if (String.IsNullOrWhiteSpace(_user))
                _user = String.Empty;
            
            Dictionary<Guid, TaskExecutionData> _users;

            if (_task.TryGetValue(_user, out _users))
            {
                // A user map that becomes empty is left in place, not removed.
                _users.Remove(ped.TaskId);
            }
        }

        /// <summary>
        /// Returns the live inner map when the login exists, so edits to it change the collection;
        /// otherwise it returns a fresh empty map that is not stored. The login is not normalised
        /// here, so tasks with blank logins are found with an empty string, and null throws
        /// ArgumentNullException.
        /// </summary>
        public Dictionary<Guid, TaskExecutionData> GetUserData(String userLogin)
        {
            Dictionary<Guid, TaskExecutionData> _userData;

            if (!_task.TryGetValue(userLogin, out _userData))
            {
                _userData = new Dictionary<Guid, TaskExecutionData>();
            }

            return _userData;
        }

        /// <summary>
        /// Lazily walks every user and then that user's tasks; changing the collection
        /// mid-enumeration throws InvalidOperationException on the next step.
        /// </summary>
        public IEnumerable<TaskExecutionData> EnumerateAll()
        {
            foreach (var _users in _task.Values)
                foreach (var _tasks in _users.Values)
                {
                    yield return _tasks;
                }
        }
    }
}
