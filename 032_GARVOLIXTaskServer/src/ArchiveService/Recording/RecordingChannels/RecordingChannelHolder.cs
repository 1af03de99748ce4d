using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels
{
	/// <summary>
	/// Holds channels which performs record.
	/// </summary>
	internal class RecordingChannelHolder
	{
		#region Instance

		/// <summary>
		/// This is a single shared instance; the protected constructor stops outside code from
		/// creating more, although derived classes still can.
		/// </summary>
		public static readonly RecordingChannelHolder Instance = new RecordingChannelHolder();

		#endregion Instance

		#region Fields

		/// <summary>
		/// New list of tasks for each thread.
		/// </summary>
		private readonly List<NodeServerStartRecordTask> _tasks = new List<NodeServerStartRecordTask>();

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Class constructor. Create new instance.
		/// </summary>
		protected RecordingChannelHolder()
		{
		}

		#endregion Constructor

		#region Members

		/// <summary>
		/// Add new record channel to holder.
		/// </summary>
		/// <param name="task">The channels for adding.</param>
		public void AddOrUpdate(NodeServerStartRecordTask task)
		{
			// Every member locks _tasks, because the list is read and changed from several
			// recording threads.
			lock (_tasks)
			{
				// Tasks are matched by Id, so at most one entry exists for each Id. A replaced
				// task moves to the end of the list.
				var t = _tasks.FirstOrDefault(t1 => t1.Id == task.Id);
				if (t != null)
				{
					_tasks.Remove(t);
				}
				_tasks.Add(task);
			}
		}

		/// <summary>
		/// Remove task from holder.
		/// </summary>
		/// <param name="taskId">The id of task which must be removed from memory.</param>
		public void Remove(Guid taskId)
		{
			lock (_tasks)
			{
				// Removing an unknown Id does nothing.
				var t = _tasks.FirstOrDefault(t1 => t1.Id == taskId);
				if (t != null)
				{
					_tasks.Remove(t);
				}
			}
		}

		/// <summary>
		/// Gets recording state of record channel.
		/// </summary>
		/// <param name="channelGuid">The record channel guid.</param>
		/// <returns>true - record starting working; false otherwise</returns>
		public bool IsRecording(Guid channelGuid)
		{
			lock (_tasks)
			{
				// A channel with no cached status gets a new default StartRecordProgressData, so
				// this never returns null.
				var progressData = GetProgressData(channelGuid);

				return progressData.IsRecording;
			}
		}

		/// <summary>
		/// Gets recording state of record channel by guid.
		/// </summary>
		/// <param name="channelGuid">The record channel guid.</param>
		/// <returns>StartRecordProgressData for task</returns>
		public StartRecordProgressData GetProgressDataByChannel(Guid channelGuid)
		{
			lock (_tasks)
			{
				return GetProgressData(channelGuid);
			}
		}

		/// <summary>
		/// Gets record state of all channels.
		/// </summary>
		/// <returns>Record state of all channels.</returns>
		public Dictionary<Guid, StartRecordProgressData> GetAll()
		{
			lock (_tasks)
			{
				return GetProgressDataForTasks();
			}
		}

		/// <summary>
		/// Gets full recording data for tasks.
		/// </summary>
		/// <returns>Gets all ProgressData for recording task</returns>
		public List<StartRecordProgressData> GetAllProgressData()
		{
			lock (_tasks)
			{
				return GetProgressDataForTasks().Values.ToList();
			}
		}

		/// <summary>
		/// Gets all working tasks.
		/// </summary>
		/// <returns>Gets all IsRecording tasks</returns>
		public List<StartRecordProgressData> GetAllIsRecording()
		{
			lock (_tasks)
			{
				return GetProgressDataForTasks().Values.Where(rc => rc.IsRecording).ToList();
			}
		}

		/// <summary>
		/// Gets all error tasks.
		/// </summary>
		/// <returns>Progress data of error tasks</returns>
		public List<StartRecordProgressData> GetAllIsError()
		{
			lock (_tasks)
			{
				return GetProgressDataForTasks().Values.Where(rc => rc.IsError).ToList();
			}
		}

		/// <summary>
		/// Gets task id, which run current channel.
		/// </summary>
		/// <param name="channelGuid">Channel id.</param>
		/// <returns>Id of task.</returns>
		public Guid? GetTaskIdByChannel(Guid channelGuid)
		{
			lock (_tasks)
			{
				// Lookups by channel return the first matching task, in insertion order, if
				// several tasks share a channel.
				var concatTask = _tasks.FirstOrDefault(task => task.Channel.Guid == channelGuid);

				return concatTask == null ? (Guid?) null : concatTask.Id;
			}
		}

		/// <summary>
		/// Gets task run on the channel.
		/// </summary>
		/// <param name="channelGuid">Channel id.</param>
		/// <returns>Record task object.</returns>
		public NodeServerStartRecordTask GetTaskByChannel(Guid channelGuid)
		{
			lock (_tasks)
			{
				return _tasks.FirstOrDefault(task => task.Channel.Guid == channelGuid);
			}
		}

		/// <summary>
		/// Gets task by id.
		/// </summary>
		/// <param name="taskId">Task id.</param>
		/// <returns>Record task object.</returns>
		public NodeServerStartRecordTask GetTaskById(Guid taskId)
		{
			lock (_tasks)
			{
				return _tasks.FirstOrDefault(task => task.Id == taskId);
			}
		}

		/// <summary>
		/// Gets tasks running on satellite servers.
		/// </summary>
		/// <returns>List of tasks running on satellite servers.</returns>
		public List<NodeServerStartRecordTask> GetRunningOnSatelliteTasks()
		{
			lock (_tasks)
			{
				// Only tasks with IsWaitRunDynamicNode set to false are returned.
				return _tasks.Where(t => !t.IsWaitRunDynamicNode).ToList();
			}
		}

		#endregion Members

		#region Private methods

		/// <summary>
		/// Private structure for get only one channel.
		/// </summary>
		/// <param name="channelGuid">The record channel guid.</param>
		/// <returns>Progress data about record channel.</returns>
		private StartRecordProgressData GetProgressData(Guid channelGuid)
		{
			// The status comes from SatelliteThreadStatusCache, not from the task itself, so a
			// task in the list may still report default, non-recording data.
			return SatelliteThreadStatusCache.Instance.GetThreadRecording(channelGuid) ??
						 new StartRecordProgressData();
		}

		/// <summary>
		/// Gets progress data for all tasks.
		/// </summary>
		/// <returns>Progress data.</returns>
		private Dictionary<Guid, StartRecordProgressData> GetProgressDataForTasks()
		{
			// This is a re-entrant lock; callers already hold it, and Monitor allows the same
			// thread to take it again.
			lock (_tasks)
			{
				var progressDatas = new Dictionary<Guid, StartRecordProgressData>();

				foreach (var startRecordTask in _tasks)
				{
					var progressData = GetProgressData(startRecordTask.Channel.Guid);
					// Dictionary.Add throws on a duplicate key, but AddOrUpdate keeps Ids unique.
					progressDatas.Add(startRecordTask.Id, progressData);
				}

				return progressDatas;
			}
		}

		/// <summary>
		/// Gets all channels, visible on current archive service.
		/// </summary>
		/// <returns>List of channels.</returns>
		public List<MarshalChannel> GetChannels()
		{
			lock (_tasks)
			{
				return _tasks.Select(t => t.Channel).ToList();
			}
		}
		#endregion Private methods
	}
}
