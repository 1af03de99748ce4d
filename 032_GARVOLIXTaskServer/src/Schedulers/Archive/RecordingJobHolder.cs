/*
 * Process-wide registry, reached through Instance, that maps each channel guid to its current
 * recording job. Start threads add entries and stop threads remove them. Adds and removes are
 * serialised by a private lock, while the lookups read the collection without taking it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskServer.Schedulers.Archive.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Data;

namespace GARVOLIX.TaskServer.Schedulers.Archive
{
	internal class RecordingJobHolder : GenericSimpleHolder<Guid, RecordingJobData>
	{
		public static readonly RecordingJobHolder Instance = new RecordingJobHolder();
		private readonly object _lockObject = new object();

		protected RecordingJobHolder() : base(false, true)
		{
		}

		public void AddJob(Guid channelGuid, RecordingJobData job)
		{
			lock (_lockObject)
			{
				if (job.JobType == JobType.Stop)
				{
					throw new NotImplementedException();
				}
				
				SetValue(channelGuid, job);
			}
		}

		public void RemoveJob(Guid channelGuid)
		{
			lock (_lockObject)
			{
				// Removing a channel that has no entry does nothing.
				if (_collection.ContainsKey(channelGuid))
				{
					_collection.Remove(channelGuid);
				}
			}
		}

		public bool IsRecording(Guid channelGuid)
		{
			return _collection.ContainsKey(channelGuid);
		}

		public RecordingJobData Get(Guid channelGuid)
		{
			if (IsRecording(channelGuid))
				return _collection[channelGuid];

			return null;
		}

		public List<RecordingJobData> GetAll()
		{
			// Returns a new list of the jobs; later adds and removes do not change it.
			return _collection.Values.ToList();
		}
	}
}
