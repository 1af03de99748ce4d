/*
 * Reads, counts and deletes archive event rows from the EVENT table and turns each row into a
 * MarshalArchiveEvent that carries its channel, type, times and record files. Each method opens
 * its own context through GarvolixVmsManager.Get and converts rows with CreateInternal before that
 * context is disposed. The interval queries share EventsBelogningToInterval and the earlier/latest
 * helpers, so bounds given in either order give the same result. The fragment-based query filters
 * in memory through the RecordInPeriod overloads. CreateOrUpdateCommand and DeleteCommand instead
 * run ADO.NET commands on a connection and transaction that the caller supplies.
 */
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.Repository.Linq;
using GARVOLIX.TaskServer.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GARVOLIX.Repository.Archive
{
	/// <summary>
	/// Supplies the EVENT-to-MarshalArchiveEvent mapping that RepositoryBase needs through the
	/// overrides of CreateMarshalEntity, GetId, GetGuid, BeforeRemove and both Update methods.
	/// </summary>
	public class ArchiveEventRepository : RepositoryBase<EVENT, MarshalArchiveEvent>, IArchiveEventRepository
	{
		/// <summary>
		/// Per-instance lock that serializes only the methods that take it;
		/// GetEntitiesWithNullStopTime, GetByExtGuid, GetByChannel, RemoveEmptyEvents,
		/// GetAllWhereStartStopEquals and the command methods run without it.
		/// </summary>
		private readonly object _lock = new object();

		public IEnumerable<MarshalArchiveEvent> GetEntitiesWithNullStopTime(DateTime dateLimit)
		{
			var result = new List<MarshalArchiveEvent>();
			using (var context = GarvolixVmsManager.Get)
			{
				// Matches events that started before dateLimit and still have no stop time; the
				// query is enumerated inside the using block, so CreateInternal can still read
				// CHANNEL and RECORD_FILE.
				var events = context.EVENT
					.Where(@event => @event.START_TIME < dateLimit && @event.STOP_TIME == null);
				foreach (var @event in events)
				{
					result.Add(CreateInternal(@event));
				}
			}

			return result;
		}

        public IEnumerable<MarshalArchiveEvent> GetByChannelAndDate(Guid channelId, DateTime date, DateTime emptyStopDate)
        {
            lock (_lock)
            {
                using (var context = GarvolixVmsManager.Get)
                {
                    // The window covers the whole calendar day of date: fromDt is its midnight and
                    // toDt its last millisecond, 23:59:59.999.
                    var fromDt = date.Date;
                    var toDt = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
                    var sChannelGuid = channelId.ToString();

                    // Overlap test on ticks: two ranges overlap when the smaller of their upper
                    // ends is at least the larger of their lower ends, with touching ends counted.
                    // An open event is treated as ending at emptyStopDate. Example: an event from
                    // 22:00 the day before until 01:00 gives min(dayEnd, 01:00) = 01:00, which is
                    // at least max(dayStart, 22:00 the day before) = dayStart, so it is returned.
                    var events = context.EVENT
                        .Where(ev => ev.CHANNEL != null && ev.CHANNEL.GUID == sChannelGuid &&
                                     Math.Min(Math.Max(fromDt.Ticks, toDt.Ticks),
                                         Math.Max(ev.START_TIME.Ticks, (ev.STOP_TIME ?? emptyStopDate).Ticks)) >=
                                     Math.Max(Math.Min(fromDt.Ticks, toDt.Ticks),
                                         Math.Min(ev.START_TIME.Ticks, (ev.STOP_TIME ?? emptyStopDate).Ticks)))
                        .ToList();

                    // Sorting happens in memory, after conversion, on the marshal StartTime.
                    var result = events
                        .Select(CreateInternal)
                        .OrderBy(e => e.StartTime)
                        .ToList();

                    return result;
                }
            }
        }


        public IEnumerable<MarshalArchiveEvent> GetByChannelAndDateInterval(Guid channelId, DateTime fromDt, DateTime toDt, DateTime emptyStopDate, MarshalRecordEventType? recordEventType = null)
		{
			lock (_lock)
			{
				using (var context = GarvolixVmsManager.Get)
				{
                    // Runs the shared channel/type/interval filter, so this list and CountEvents
                    // select the same events.
                    var dbList = EventsBelogningToInterval(channelId, fromDt, toDt, recordEventType, context);

                    var dbQueryResult = dbList.ToList();
                    foreach (var dbRecord in dbQueryResult)
					{
                        // Replaces each event's record files with only those that fall in the
                        // interval, ordered by start. No SaveChanges is called here. Unlike the
                        // event query, the raw fromDt and toDt are passed rather than the ordered
                        // pair.
                        dbRecord.RECORD_FILE = dbRecord.RECORD_FILE.AsQueryable()
                            .BelongsToTheInterval(rf => rf.START_RECORD, rf => rf.STOP_RECORD, fromDt, toDt)
                            .OrderBy(rf => rf.START_RECORD)
                            .ToList();
					}

                    var result = dbQueryResult
						.Select(CreateInternal)
						.OrderBy(e => e.StartTime)
						.ToList();
					return result;
				}
			}
		}

        /// <summary>
        /// Builds an unexecuted query, so callers decide whether to list or count it. The bounds
        /// are put in order first. The optional type filter compares EVENT_TYPE_ID with the enum's
        /// int value.
        /// </summary>
        private static IQueryable<EVENT> EventsBelogningToInterval(Guid channelId, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, GarvolixVmsManager context)
        {
            var latestDt = GetLatestDateTime(fromDt, toDt);
            var earlerDt = GetEarlerDateTime(fromDt, toDt);
            var sChannelGuid = channelId.ToString();

            IQueryable<EVENT> eventQuery = recordEventType == null
                ? context.EVENT.Where(evt => evt.CHANNEL != null && evt.CHANNEL.GUID == sChannelGuid)
                : context.EVENT.Where(evt => evt.CHANNEL != null && evt.CHANNEL.GUID == sChannelGuid &&
                                             evt.EVENT_TYPE_ID == (int)recordEventType);

            // An open event gets DateTime.MaxValue as its stop, so one that is still running
            // counts as reaching every interval after its start.
            var dbList = eventQuery.BelongsToTheInterval(evt => evt.START_TIME, evt => evt.STOP_TIME.HasValue ? evt.STOP_TIME : DateTime.MaxValue, earlerDt, latestDt);
            return dbList;
        }


        public int CountEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType)
        {
            lock (_lock)
            {
                using (var context = GarvolixVmsManager.Get)
                {
                    var dbList = EventsBelogningToInterval(channelGuid, fromDt, toDt, recordEventType, context);
                    // Count is applied to the IQueryable, so only a number comes back rather than
                    // the rows.
                    return dbList.Count();
                }
            }
        }

        public IEnumerable<MarshalArchiveEvent> GetByChannelAndDateInterval(Guid channelId, List<MarshalPackFragment> fragments)
        {
            lock (_lock)
            {
                using (var context = GarvolixVmsManager.Get)
                {
                    var sChannelGuid = channelId.ToString();

                    // AsEnumerable switches to in-memory evaluation, so every event of the channel
                    // is loaded and tested against the fragments with EventInPeriod.
                    var eventList = context.EVENT.Where(evt => evt.CHANNEL != null && evt.CHANNEL.GUID == sChannelGuid).AsEnumerable()
                        .Where(evt => EventInPeriod(evt, fragments)).ToList();

                    foreach (var evt in eventList)
                    {
                        // Keeps only the record files that overlap at least one fragment, ordered
                        // by start; an event kept by EventInPeriod has at least one.
                        evt.RECORD_FILE = evt.RECORD_FILE.ToList().Where(rf => RecordInPeriod(rf, fragments))
                            .OrderBy(rf => rf.START_RECORD).ToList();
                    }

                    var result = eventList
                        .Select(CreateInternal)
                        .OrderBy(e => e.StartTime)
                        .ToList();
                    return result;
                }
            }
        }

        public bool HasEvents(Guid channelId, DateTime fromDt, DateTime toDt)
		{
			lock (_lock)
			{
				using (var context = GarvolixVmsManager.Get)
				{
                    var sChannelGuid = channelId.ToString();
					var latestDt = GetLatestDateTime(fromDt, toDt);
					var earlerDt = GetEarlerDateTime(fromDt, toDt);
                    // Only events that have at least one record file with a stop time are
                    // considered.
                    var query = context.EVENT
                        .Where(evt => evt.CHANNEL != null && evt.CHANNEL.GUID == sChannelGuid && evt.RECORD_FILE.Any(file => file.STOP_RECORD != null));

                    // The nullable STOP_TIME is passed as is, without the DateTime.MaxValue
                    // substitution of EventsBelogningToInterval; one match from FirstOrDefault is
                    // enough to answer.
                    var selectedEvent = query.BelongsToTheInterval<EVENT, DateTime, DateTime?>(
                        evt => evt.START_TIME, evt => evt.STOP_TIME, earlerDt, latestDt)
                        .FirstOrDefault();

					return selectedEvent != null;
				}
			}
		}


		public MarshalArchiveEvent GetByExtGuid(Guid extGuid)
		{
			using (var context = GarvolixVmsManager.Get)
			{
				// The record cache is cleared before the lookup; this method does not take _lock.
				Configuration.CacheClearForRecords();
				var strGuid = extGuid.ToString();
				// Compares against Guid.ToString()'s hyphenated lowercase form, which is the form
				// Update writes to EXTERNAL_EVENT. Returns null when no row matches.
				var selectedEvent = context.EVENT.FirstOrDefault(ev => ev.EXTERNAL_EVENT == strGuid);
				return selectedEvent != null ? CreateInternal(selectedEvent) : null;
			}
		}

        public void EventRemovedByRing()
        {
            lock (_lock)
            {
                using (var context = GarvolixVmsManager.Get)
                {
                    // Removes only events that have stopped and have no record files left; events
                    // without a stop time are kept even when empty.
                    var foundEvents = context.EVENT.Where(ev => ev.STOP_TIME != null && !ev.RECORD_FILE.Any()).ToList();
                    context.EVENT.RemoveRange(foundEvents);
                    context.SaveChanges();
                }
            }
		}

		public void Delete(IEnumerable<MarshalArchiveEvent> events)
		{
			lock (_lock)
			{
				// A null or empty input returns before any context is opened.
				if (events == null || !events.Any()) return;
				var list = events.Select(ev => ev.Guid.ToString()).ToList();
				using (var context = GarvolixVmsManager.Get)
				{
					// Matches database rows by their GUID string against the requested events'
					// GUIDs.
					var matches =
					(
						from ev in list
						from dbEv in context.EVENT
						where dbEv.GUID == ev
						select dbEv
					).ToList();

					foreach (var ev in matches)
					{
						// ToList copies the collection first, because removing a file can change
						// RECORD_FILE while it is being iterated.
						foreach (var rf in ev.RECORD_FILE.ToList())
						{
							context.RECORD_FILE.Remove(rf);
						}
					}
					// Files and events are removed in a single SaveChanges.
					context.EVENT.RemoveRange(matches);
					context.SaveChanges();
				}
			}
		}

		public List<MarshalArchiveEvent> GetByChannel(Guid channel)
		{
			var sChannel = channel.ToString();
			var result = new List<MarshalArchiveEvent>();
			using (var context = GarvolixVmsManager.Get)
			{
				// Converts through CreateMarshalEntity and Update rather than CreateInternal; both
				// fill the same fields.
				var events = context.EVENT.Where(ev => ev.CHANNEL != null && ev.CHANNEL.GUID == sChannel).ToList();

				foreach (var te in events)
				{
					var marshalEntity = CreateMarshalEntity();
					Update(marshalEntity, te, context);
					result.Add(marshalEntity);
				}
			}

			return result;
		}

		public void CreateOrUpdateCommand(MarshalArchiveEvent mArchiveEvent, IDbConnection connection,
			IDbTransaction transaction)
		{
			using (var command = connection.CreateCommand())
			{
				// The caller owns the connection and the transaction and decides when to commit;
				// the event type is sent as its int value.
				command.CommandText = "ARCHIVE_EVENT_INSERT_OR_UPDATE";
				command.CommandType = CommandType.StoredProcedure;
				command.Transaction = transaction;
				AddParameter(command.Parameters, "@P_GUID", mArchiveEvent.Guid);
				AddParameter(command.Parameters, "@P_CHANNEL_GUID", mArchiveEvent.ChannelGuid);
				AddParameter(command.Parameters, "@P_EVENT_TYPE", (int)mArchiveEvent.EventType);
				AddParameter(command.Parameters, "@P_START_TIME", mArchiveEvent.StartTime);
				AddParameter(command.Parameters, "@P_STOP_TIME", mArchiveEvent.StopTime);
				AddParameter(command.Parameters, "@P_EXTERNAL_EVENT", mArchiveEvent.ExternalEvent);
				command.ExecuteNonQuery();
			}
		}

		public void DeleteCommand(MarshalArchiveEvent mArchiveEvent, IDbConnection connection,
			IDbTransaction transaction)
		{
			using (var command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				// CommandType is left at its default, text. Only the EVENT row is deleted; its
				// record files are not touched here.
				command.CommandText = @"DELETE FROM EVENT WHERE GUID = @GUID";
				AddParameter(command.Parameters, "@GUID", mArchiveEvent.Guid);
				command.ExecuteNonQuery();
			}
		}

        public void RemoveEmptyEvents()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // Unlike EventRemovedByRing, this also removes events without a stop time when
                // they have no record files.
                var emptyEvents = context.EVENT.Where(ev => !ev.RECORD_FILE.Any()).ToList();
                context.EVENT.RemoveRange(emptyEvents);
                context.SaveChanges();
            }
        }

        protected override MarshalArchiveEvent CreateMarshalEntity()
		{
			// Every marshal object is stamped with the node's current server.
			return new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer);
		}

		protected override int GetId(EVENT dbEntity)
		{
			return dbEntity.ID;
		}

		protected override string GetGuid(EVENT dbEntity)
		{
			return dbEntity.GUID;
		}

		public IEnumerable<MarshalArchiveEvent> GetAllWhereStartStopEquals(DateTime dateLimit)
		{
			var result = new List<MarshalArchiveEvent>();
			using (var context = GarvolixVmsManager.Get)
			{
				// Matches events that started before dateLimit whose stop time equals their start
				// time.
				var events = context.EVENT
					.Where(@event => @event.START_TIME < dateLimit && @event.STOP_TIME == @event.START_TIME);
				foreach (var @event in events)
				{
					result.Add(CreateInternal(@event));
				}
			}
			return result.ToList();
		}

        public IEnumerable<MarshalArchiveEvent> GetEntitiesWithNullStopTime(Guid channelGuid)
        {
            var result = new List<MarshalArchiveEvent>();
            using (var context = GarvolixVmsManager.Get)
            {
                var sChannelGuid = channelGuid.ToString();
                var events = context.EVENT
                    .Where(@event => @event.CHANNEL.GUID == sChannelGuid && @event.STOP_TIME == null);
                foreach (var @event in events)
                {
                    result.Add(CreateInternal(@event));
                }
            }
            return result;
        }

		public IEnumerable<MarshalArchiveEvent> GetAllWhereStartStopEquals(Guid channelGuid)
		{
			var result = new List<MarshalArchiveEvent>();
			using (var context = GarvolixVmsManager.Get)
			{
				var sChannelGuid = channelGuid.ToString();
				var events = context.EVENT
					.Where(@event => @event.CHANNEL.GUID == sChannelGuid && @event.STOP_TIME != null &&
									 @event.START_TIME == @event.STOP_TIME.Value);
				foreach (var @event in events)
				{
					result.Add(CreateInternal(@event));
				}
			}
			return result;
		}

		protected override void BeforeRemove(EVENT dbEntity)
		{
			// Clears the channel reference and empties the event's RECORD_FILE collection.
			dbEntity.CHANNEL = null;
			dbEntity.RECORD_FILE.Clear();
		}

		protected override void Update(MarshalArchiveEvent mEntity, EVENT dbEntity, GarvolixVmsManager context)
		{
			// The same mapping as CreateInternal: a null EXTERNAL_EVENT becomes Guid.Empty, and a
			// malformed GUID string makes Guid.Parse throw.
			mEntity.Guid = Guid.Parse(dbEntity.GUID);
			mEntity.ChannelGuid = Guid.Parse(dbEntity.CHANNEL.GUID);
			mEntity.EventType = (MarshalRecordEventType)dbEntity.EVENT_TYPE_ID;
			mEntity.ExternalEvent = dbEntity.EXTERNAL_EVENT != null ? Guid.Parse(dbEntity.EXTERNAL_EVENT) : Guid.Empty;
			mEntity.StartTime = dbEntity.START_TIME;
			mEntity.StopTime = dbEntity.STOP_TIME;
			mEntity.RecordFiles = dbEntity.RECORD_FILE.Select(RecordFileRepository.CreateInternal).ToList();
		}

		protected override void Update(EVENT dbEntity, MarshalArchiveEvent mEntity, GarvolixVmsManager context,
			bool isCreating = false)
		{
			// The row ID and CHANNEL_ID are looked up from the GUIDs through GetDbId, not copied
			// from the marshal object.
			dbEntity.ID = GetDbId(mEntity.Guid);
			dbEntity.GUID = mEntity.Guid.ToString();
			dbEntity.CHANNEL_ID = GetDbId<CHANNEL>(mEntity.ChannelGuid, channel => channel.ID, "GUID");
			dbEntity.EVENT_TYPE_ID = (int)mEntity.EventType;
			// A string is always written, never null, even when ExternalEvent is Guid.Empty.
			dbEntity.EXTERNAL_EVENT = mEntity.ExternalEvent.ToString();
			dbEntity.START_TIME = mEntity.StartTime;
			dbEntity.STOP_TIME = mEntity.StopTime;
		}

        private bool EventInPeriod(EVENT evt, List<MarshalPackFragment> fragments)
        {
            // An event qualifies when any of its record files overlaps any fragment, so events
            // without files and an empty fragment list both give false.
            return fragments.Any(fragment => evt.RECORD_FILE.Any(rf => RecordInPeriod(rf, fragment)));
        }
        
        private bool RecordInPeriod(RECORD_FILE record, List<MarshalPackFragment> fragments)
        {
            return fragments.Any(fragment => RecordInPeriod(record, fragment));
        }

        private bool RecordInPeriod(RECORD_FILE record, MarshalPackFragment fragment)
        {
            // The fragment window is the fragment's calendar date plus its Start and End offsets.
            var fromTime = fragment.Date.Date.Add(fragment.Start);
            var toTime = fragment.Date.Date.Add(fragment.End);
            // A record must have a stop time and must not start on an earlier date than the
            // fragment. It then passes if its start or stop lies in the window, it lies wholly
            // inside the window, or it covers the window. Example: for a 10:00–11:00 window, a
            // record from 09:30 to 10:15 on the same day passes, because its stop lies in the
            // window. A record from 23:50 the day before until 10:15 fails the date check.
            return record.STOP_RECORD != null && fromTime.Date <= record.START_RECORD.Date && (
                   fromTime <= record.START_RECORD && record.START_RECORD <= toTime ||
                   fromTime <= record.STOP_RECORD.Value && record.STOP_RECORD.Value <= toTime ||
                   fromTime <= record.START_RECORD && record.STOP_RECORD.Value <= toTime ||
                   record.START_RECORD <= fromTime && toTime <= record.STOP_RECORD.Value);
        }

        public List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt)
        {
            lock (_lock)
            {
                using (var context = GarvolixVmsManager.Get)
                {
                    var latestDt = GetLatestDateTime(fromDt, toDt);
                    var earlerDt = GetEarlerDateTime(fromDt, toDt);
                    var sChannels  = channels.Select(ch => ch.ToString()).ToList();

                    // Takes the start of every record file of each channel event that overlaps the
                    // ordered range. The files are not filtered by the range, so a file that
                    // starts before earlerDt still adds its day.
                    var rfList = context.EVENT
                        .Where(evt => evt.CHANNEL != null && sChannels.Contains(evt.CHANNEL.GUID))
                        .BelongsToTheInterval(evt => evt.START_TIME, evt => evt.STOP_TIME, earlerDt, latestDt)
                        .Where(evt => evt.RECORD_FILE.Any())
                        .SelectMany(evt => evt.RECORD_FILE).Select(rf => rf.START_RECORD);

                    var list = rfList.ToList();

                    // Start times are cut to their date in memory and duplicates are removed,
                    // giving one entry per day that has a recording.
                    var result = list.Select(date => date.Date).Distinct().ToList();
                    return result;
                }
            }
        }

        //if fromDt > toDt will return toDt
        private static DateTime GetEarlerDateTime(DateTime fromDt, DateTime toDt)
        {
            // Equal inputs also take the first branch, which is the same value, so the result is
            // unaffected.
            return DateTime.Compare(fromDt, toDt) >= 0 ? toDt : fromDt;
        }

        //if fromDt > toDt will return fromDt
        private static DateTime GetLatestDateTime(DateTime fromDt, DateTime toDt)
        {
            return DateTime.Compare(fromDt, toDt) >= 0 ? fromDt : toDt;
        }

        /// <summary>
        /// Reads the CHANNEL and RECORD_FILE navigation properties, so it must run while the
        /// context is open. Record files are converted in their current order, which in the
        /// interval methods is the filtered and sorted list.
        /// </summary>
        private MarshalArchiveEvent CreateInternal(EVENT eventParam)
		{
			var result = new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer)
			{
				Guid = Guid.Parse(eventParam.GUID),
				ChannelGuid = Guid.Parse(eventParam.CHANNEL.GUID),
				EventType = (MarshalRecordEventType)eventParam.EVENT_TYPE_ID,
				ExternalEvent = eventParam.EXTERNAL_EVENT != null ? Guid.Parse(eventParam.EXTERNAL_EVENT) : Guid.Empty,
				StartTime = eventParam.START_TIME,
				StopTime = eventParam.STOP_TIME,
				RecordFiles = eventParam.RECORD_FILE.Select(RecordFileRepository.CreateInternal).ToList()
			};
			return result;
		}
	}
}
