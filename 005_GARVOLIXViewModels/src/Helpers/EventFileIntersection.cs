/*
 * Fetches archive events for a channel over a time range and splits single events into pieces by
 * their record files. Every ExecuteIntersection overload ends in the per-event-type version, which
 * reads the minimum-gap setting and asks clArchiveEvent for the intersection. The overloads
 * without a type repeat that query for each key in VideoTypeHolder and concatenate the results,
 * and the date overloads reduce to a whole-day interval. GetFilesGroupByEvents trims an event's
 * files to its period, then cuts it into one event per chain of files whose gaps stay within the
 * same minimum gap, clamped to the event and filter bounds. The private Remove helpers filter
 * event lists by file state, and several of them edit the lists they are given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.ViewModels.Holders;

namespace GARVOLIX.ViewModels.Helpers
{
    public class EventFileIntersection
    {
        /// <summary>
        /// Queries every type in VideoTypeHolder.Instance.VideoTypes in key order and appends each
        /// type's events in turn, with no merging or de-duplication across types and no way to
        /// cancel.
        /// </summary>
        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId,
            System.DateTime start, System.DateTime end)
        {
            var archiveEvents = new List<clArchiveEvent>();
            foreach (var eventType in VideoTypeHolder.Instance.VideoTypes.Keys)
            {
                archiveEvents.AddRange(ExecuteIntersection(server, channelId, start, end, eventType));
            }
            return archiveEvents;
        }

        /// <summary>
        /// Covers the whole calendar day of date, using a token that is never cancelled.
        /// </summary>
        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId, System.DateTime date)
        {
            return ExecuteIntersection(server, channelId, date, new CancellationToken());

        }

        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId, ITimeInterval interval)
        {
            return ExecuteIntersection(server, channelId, interval, new CancellationToken());

        }

        /// <summary>
        /// Cancellation is checked before each type's query, not during one; once it is requested,
        /// the events gathered from the types already queried are returned instead of an exception.
        /// </summary>
        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId, ITimeInterval interval, CancellationToken ct)
        {
            var archiveEvents = new List<clArchiveEvent>();

            foreach (var eventType in VideoTypeHolder.Instance.VideoTypes.Keys)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                }
                catch
                {
                    return archiveEvents;
                }
                archiveEvents.AddRange(ExecuteIntersection(server, channelId, interval.Start, interval.End, eventType, ct));
            }
            return archiveEvents;
        }

        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId, System.DateTime date, CancellationToken ct)
        {
            // The range is that calendar day: a 5 March date covers 5 March 00:00 to 5 March
            // 23:59:59.999.
            return ExecuteIntersection(server, channelId,
                new TimeInterval(date.DayStartDate(), date.DayEndDate()), ct);

        }
        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId,
            ITimeInterval interval, MarshalObjects.Marshal.Archive.MarshalRecordEventType eventType)
        {
            return ExecuteIntersection(server, channelId,
                interval.Start, interval.End, eventType);
        }

        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId,
            System.DateTime startTime, System.DateTime stopTime,
            MarshalObjects.Marshal.Archive.MarshalRecordEventType eventType)
        {
            return ExecuteIntersection(server, channelId, startTime, stopTime, eventType, new CancellationToken());
        }

        /// <summary>
        /// Queries a single event type; the gap in seconds is read from RecordsMinimumGapValue on
        /// every call, so a changed setting applies to the next query.
        /// </summary>
        public static List<clArchiveEvent> ExecuteIntersection(clConfigServer server, System.Guid channelId,
           System.DateTime startTime, System.DateTime stopTime,
           MarshalObjects.Marshal.Archive.MarshalRecordEventType eventType, CancellationToken ct)
        {

            var archiveEvents = new List<clArchiveEvent>();

            try
            {
                var minimumGap = SettingsHelper.GetSettingValue<RecordsMinimumGapValue, int>();

                var evenAr = clArchiveEvent.GetArchiveEventsIntersection(server, channelId, startTime,
                                                                        stopTime,
                                                                        minimumGap,
                                                                        eventType).ToList();

                archiveEvents.AddRange(evenAr);
            }
            catch (System.OperationCanceledException)
            {
                // Cancellation raised while fetching happens before AddRange, so the list returned
                // here is empty; any other exception reaches the caller.
                return archiveEvents;
            }

            return archiveEvents;
        }

        public static bool HasEvents(clConfigServer server, System.Guid channelId, System.DateTime startTime, System.DateTime stopTime)
        {
            return clArchiveEvent.HasEvents(server, channelId, startTime, stopTime);
        }

        /// <summary>
        /// A file counts here when it has no stop time or its stop time falls exactly at 00:00:00
        /// time of day; a null file list gives an empty result.
        /// </summary>
        private static List<clRecordFile> GetRecordingFiles(clArchiveEvent ev)
        {
            return ev.RecordFiles == null
                       ? new List<clRecordFile>()
                       : ev.RecordFiles.Where(file => !file.StopRecord.HasValue || file.StopRecord.Value.TimeOfDay == System.TimeSpan.Zero).ToList();
        }

        /// <summary>
        /// Materialised with ToList so callers can remove these files from RecordFiles while
        /// walking the result.
        /// </summary>
        private static IEnumerable<clRecordFile> GetUserRemovedFiles(clArchiveEvent ev)
        {
            return ev.RecordFiles == null
                       ? new List<clRecordFile>()
                       : ev.RecordFiles.Where(file => file.IsRemoved).ToList();
        }
        public static List<System.DateTime> GetEventsByDay(clConfigServer server,
            List<System.Guid> channels,
            System.DateTime fromDt,
            System.DateTime toDt)
        {
            return clArchiveEvent.GetEventsByDay(server, channels, fromDt, toDt);
        }

        /// <summary>
        /// Edits av.RecordFiles in place, so it must not be null: drops files that ended at or
        /// before the event start and, when the event has a stop, files that begin at or after it.
        /// Files with no stop time survive the first test. Each pass collects first so removal does
        /// not disturb the enumeration.
        /// </summary>
        private static void RemoveFilesNotInPeriodEvent(clArchiveEvent av)
        {
            var notInRange = av.RecordFiles.Where(rf => rf.StopRecord.HasValue && rf.StopRecord.Value <= av.StartTime).ToList();

            foreach (var clRecordFile in notInRange)
            {
                var rec = clRecordFile;
                av.RecordFiles.Remove(rec);
            }

            if (av.StopTime.HasValue)
            {
                var notInRangeEnd = av.RecordFiles.Where(rf => rf.StartRecord >= av.StopTime).ToList();
                foreach (var clRecordFile in notInRangeEnd)
                {
                    var rec = clRecordFile;
                    av.RecordFiles.Remove(rec);
                }
            }
        }

        public static IEnumerable<clArchiveEvent> GetFilesGroupByEvents(clArchiveEvent av, ITimeInterval filterInterval)
        {
            return GetFilesGroupByEvents(av, filterInterval.Start, filterInterval.End);
        }


        /// <summary>
        /// Example with a 5 s gap, event 10:00–11:00 and files 10:05–10:20, 10:20–10:40 and
        /// 10:50–11:10: the first two chain into a piece 10:05–10:40, and the third becomes
        /// 10:50–11:00. A filter ending 10:55 cuts that piece to 10:50–10:55. av itself loses its
        /// out-of-range files.
        /// </summary>
        public static IEnumerable<clArchiveEvent> GetFilesGroupByEvents(clArchiveEvent av, System.DateTime filterStartTime, System.DateTime filterStopTime)
        {
            var timeGap = SettingsHelper.GetSettingValue<RecordsMinimumGapValue, int>();

            var listDict = new List<clArchiveEvent>();
            // --- Remove unsuitable files ---
            RemoveFilesNotInPeriodEvent(av);

            var files =
                av.RecordFiles.OrderBy(f => f.StartRecord).ToList();

            // Each pass takes the earliest remaining file and removes its whole chain from files,
            // so the loop ends once every file sits in exactly one piece.
            while (true)
            {
                var nextRecordFile = files.FirstOrDefault();

                if (nextRecordFile == null)
                {
                    break;
                }
                var extFiles = new List<clRecordFile> { nextRecordFile };
                extFiles.AddRange(GetNextFiles(files, nextRecordFile, timeGap));

                foreach (var extFile in extFiles)
                {
                    files.Remove(extFile);
                }

                // Assigning extFiles gives the clone only this chain's files.
                var newEv = (clArchiveEvent)av.Clone();

                newEv.RecordFiles = extFiles;

                var start = extFiles.Select(rf => rf.StartRecord).Min();
                // The start is the later of the chain's first start and the event start, then
                // raised to filterStartTime.
                newEv.StartTime = start > av.StartTime ? start : av.StartTime;
                if (newEv.StartTime < filterStartTime)
                {
                    newEv.StartTime = filterStartTime;
                }

                // Files without a stop time are ignored; if no file in the run has one, the stop
                // stays null.
                var stop = extFiles.Select(rf => rf.StopRecord).Max();
                
                
                // Lifted comparisons are false when either side is null, so a chain with no stop
                // takes the event's stop if it has one; otherwise the earlier stop wins, e.g.
                // chain 11:10 vs event 11:00 gives 11:00. A null stop passes the filter clamp
                // unchanged.
                newEv.StopTime = stop < av.StopTime || !av.StopTime.HasValue ? stop : av.StopTime;
                if (newEv.StopTime > filterStopTime)
                {
                    newEv.StopTime = filterStopTime;
                }
                listDict.Add(newEv);
            }
            IEnumerable<clArchiveEvent> endList = listDict;

            return endList;
        }

        /// <summary>
        /// Returns the files that chain after file, found in a copy of files in the order given; a
        /// file with no stop time starts no chain. Example with a 5 s gap and file ending 10:20:00:
        /// a file starting 10:20:03 is taken (3 s) and its stop becomes the new end, while one
        /// starting 10:20:10 is not (10 s).
        /// </summary>
        private static IEnumerable<clRecordFile> GetNextFiles(IList<clRecordFile> files, clRecordFile file, int minimumGapInSeconds = 1)
        {
            if (minimumGapInSeconds < 0) minimumGapInSeconds = 0;
            var result = new List<clRecordFile>();
            if (!file.StopRecord.HasValue)
            {
                return result;
            }

            var stop = file.StopRecord.Value;
            clRecordFile next = null;
            clRecordFile lastNext = null;

            var lfiles = files.ToList();

            while (true)
            {
                // A candidate must start at or after the first file's stop, but its gap is
                // measured from the chain's latest stop, so a file that starts before the chain's
                // current end gives a negative gap and is also taken.
                next =
                          lfiles.FirstOrDefault(
                              rf =>
                              (rf != next) && rf.StartRecord >= file.StopRecord.Value &&
                              (rf.StartRecord - stop).TotalSeconds <= minimumGapInSeconds);

                if (lastNext == next)
                {
                    // prevent case current file is next
                    break;
                }

                if (next == null)
                {
                    break;
                }
                // A candidate without a stop time is not accepted; it is dropped from the copy so
                // that later searches skip it.
                if (!next.StopRecord.HasValue)
                {
                    lfiles.Remove(next);
                    continue;
                }
                // Advancing stop lets the chain grow one file at a time; each accepted file leaves
                // the copy so it cannot be found again.
                stop = next.StopRecord.Value;
                lastNext = next;
                result.Add(next);
                lfiles.Remove(next);
            }
            return result;
        }

        /// <summary>
        /// Drops events whose single file counts under GetRecordingFiles; events with a null list
        /// or several files stay. Except uses default equality and yields distinct items, so
        /// duplicate events collapse to one.
        /// </summary>
        private static List<clArchiveEvent> RemoveRecordingEvents(IList<clArchiveEvent> events)
        {
            var removeList
                      = events.
                          Select(ev => new { ev, recordindFiles = GetRecordingFiles(ev) }).
                          Where(c => c.ev.RecordFiles != null && c.ev.RecordFiles.Count == 1 && c.ev.RecordFiles.Count == c.recordindFiles.Count).
                          Select(c => c.ev);

            return events.Except(removeList).ToList();
        }

        /// <summary>
        /// Removes those files from each event's own list in place and returns the same events in a
        /// new list; an event can be left with no files.
        /// </summary>
        private static List<clArchiveEvent> RemoveRecordingFiles(IList<clArchiveEvent> events)
        {
            foreach (var clArchiveEvent in events)
            {
                var recordingFiles = GetRecordingFiles(clArchiveEvent);
                foreach (var recordingFile in recordingFiles)
                {
                    clArchiveEvent.RecordFiles.Remove(recordingFile);
                }
            }
            return events.ToList();
        }

        /// <summary>
        /// Removes files marked IsRemoved from each event's own list in place and returns the same
        /// events in a new list.
        /// </summary>
        private static List<clArchiveEvent> RemoveNotExistFiles(IList<clArchiveEvent> events)
        {
            foreach (var clArchiveEvent in events)
            {
                var files = GetUserRemovedFiles(clArchiveEvent);
                foreach (var file in files)
                {
                    clArchiveEvent.RecordFiles.Remove(file);
                }
            }
            return events.ToList();
        }



        /// <summary>
        /// Removes events whose file list is null or empty from the passed list itself, iterating a
        /// copy, then returns a fresh copy of what remains.
        /// </summary>
        private static List<clArchiveEvent> RemoveEventWithoutFiles(IList<clArchiveEvent> events)
        {
            foreach (var clArchiveEvent in events.ToList())
            {
                if (clArchiveEvent.RecordFiles == null || clArchiveEvent.RecordFiles.Count == 0)
                {
                    events.Remove(clArchiveEvent);
                }
            }
            return events.ToList();
        }
    }
}
