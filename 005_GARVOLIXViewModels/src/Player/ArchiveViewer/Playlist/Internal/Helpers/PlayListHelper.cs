/*
 * Holds a channel's archive events and answers playback questions about them: which event and
 * record file cover a play position, which files fall in a time range, and where the gap between
 * events lies around a position. A LoadServerEvents overload fills the shared Events list before
 * the query methods read it. The first overload also stores the allowed interval, which GetFiles
 * uses when no later record exists.
 */
namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using GARVOLIX.Client.Archive;
    using GARVOLIX.Client.Device;
    using GARVOLIX.ViewModels.Helpers;

    internal class PlayListHelper
    {
        /// <summary>
        /// When a caller passes its own list to LoadServerEvents, this field holds that same list
        /// instance rather than a copy.
        /// </summary>
        public List<clArchiveEvent> Events = new List<clArchiveEvent>();
        private ITimeInterval _allowedInterval;

        #region Public Methods

        public void LoadServerEvents(clChannel channel, ITimeInterval allowedInterval, bool useRecordFiles, List<clArchiveEvent> events)
        {
            this._allowedInterval = allowedInterval;
            if (events != null)
            {
                this.Events = events;
            }
            else
            {
                // The OrderBy binds only to the intersection branch, so grouped record files keep
                // the order they were returned in, while intersection events are sorted by start
                // time.
                this.Events = useRecordFiles ? EventRecordFileGetter.GetGroupedRecordFiles(channel, allowedInterval).ToList() : EventFileIntersection.ExecuteIntersection(channel.Server, channel.Guid, allowedInterval)
                    .OrderBy(ev => ev.StartTime)
                    .ToList();

                // Cuts each event's last file so it does not run past the event's stop, e.g. a
                // file stopping at 10:05 in an event stopping at 10:00 becomes 10:00. A null stop
                // on either side makes the comparison false, so such files are left alone.
                foreach (var ev in this.Events)
                {
                    var lastFile = ev.RecordFiles.LastOrDefault();
                    if (lastFile == null || !(lastFile.StopRecord > ev.StopTime))
                    {
                        continue;
                    }

                    lastFile.StopRecord = ev.StopTime;
                }
            }
        }

        /// <summary>
        /// Replaces Events for a single play position and leaves the stored interval unchanged.
        /// </summary>
        public void LoadServerEvents(clChannel channel, DateTime currentPlayPosition)
        {
            this.Events = EventFileIntersection.ExecuteIntersection(channel.Server, channel.Guid, currentPlayPosition)
                .OrderBy(ev => ev.StartTime)
                .ToList(); 
        }

        /// <summary>
        /// Takes the first event whose closed span covers the position, then its first file
        /// covering it, falling back to the event's first file. It returns null when there is no
        /// such event, the event has no files, or the chosen file has no stop.
        /// </summary>
        public clRecordFile GetFile(DateTime currentPlayPosition)
        {
            if (this.Events == null)
            {
                return null;
            }

            var ev = this.Events.FirstOrDefault(
                e => e.StartTime.DayClearMilliseconds() <= currentPlayPosition
                    && e.StopTime.HasValue && currentPlayPosition <= e.StopTime.Value);

            if (ev != null && ev.RecordFiles != null && ev.RecordFiles.Count > 0)
            {
                var query = from fl in ev.RecordFiles
                            where fl.StartRecord.DayStartDate() <= currentPlayPosition && currentPlayPosition <= fl.StopRecord
                            select fl;

                var fileLine = query.FirstOrDefault() ?? ev.RecordFiles[0];
                if (fileLine.StopRecord.HasValue)
                {
                    return fileLine;
                }
            }

            return null;
        }

        /// <summary>
        /// Получить запись, содержащую позицию проигрывания.
        /// </summary>
        public clRecordFile GetFile(clArchiveEvent ev, DateTime currentPlayPosition)
        {
            // Prefers a closed file spanning the position, otherwise an open file, with no stop,
            // that started at or before it.
            var query = from fl in ev.RecordFiles
                        where fl.StartRecord.DayClearMilliseconds() <= currentPlayPosition && currentPlayPosition <= fl.StopRecord
                        select fl;

            return query.FirstOrDefault() ?? ev.RecordFiles.Where(fl => fl.StartRecord <= currentPlayPosition && !fl.StopRecord.HasValue).FirstOrDefault();
        }

        /// <summary>
        /// Open files are skipped, so a recording still in progress never counts as a file after
        /// end.
        /// </summary>
        public bool HasNoFilesAfter(DateTime end)
        {
            var query = from e in this.Events
                        from rf in e.RecordFiles
                        where rf.StopRecord.HasValue
                        orderby rf.StartRecord
                        select rf;

            return query.FirstOrDefault(x => x.StopRecord >= end) == null;
        }

        /// <summary>
        /// Получить файлы в указанном интервале времени.
        /// </summary>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <param name="end">
        /// The end.
        /// </param>
        /// <returns>The <see cref="IEnumerable"/>.</returns>
        public IEnumerable<clRecordFile> GetFiles(DateTime start, DateTime end)
        {
            var query = from e in this.Events
                        from rf in e.RecordFiles
                        where rf.StopRecord.HasValue
                        orderby rf.StartRecord
                        select rf;

            // When end lies inside no closed file, end moves to the stop of the earliest-starting
            // file that stops at or after it, or to the stored interval's end if none does. E.g.
            // with files 10:00–10:10 and 10:20–10:30 and end 10:15, end becomes 10:30, so the next
            // file is included whole.
            if (query.FirstOrDefault(x => x.StartRecord <= end && end < x.StopRecord) == null)
            {
                var stopRecord = query.FirstOrDefault(x => x.StopRecord >= end);
                if (stopRecord == null)
                {
                    // после текущего времени нет записи, значит отрезаем начиная с текущего времени до конца интервала
                    end = this._allowedInterval.End;
                }
                else
                {
                    if (stopRecord.StopRecord.HasValue)
                    {
                        end = stopRecord.StopRecord.Value;
                    }
                }
            }

            // Keeps files starting inside the range, stopping inside it, or enclosing it.
            var files = from rf in query
                        where start <= rf.StartRecord && rf.StartRecord < end
                        || start <= rf.StopRecord && rf.StopRecord <= end
                        || rf.StartRecord <= start && end <= rf.StopRecord select rf;
            return files.OrderBy(rf => rf.StartRecord).ToList();
        }

        public clArchiveEvent GetEvent(DateTime currentPlayPosition)
        {
            // A closed event covering the position wins, and an open event that started at or
            // before it is the fallback.
            return this.Events.FirstOrDefault(e => e.StartTime.DayClearMilliseconds() <= currentPlayPosition && currentPlayPosition <= e.StopTime)
                   ?? this.Events.FirstOrDefault(e => e.StartTime <= currentPlayPosition && e.StopTime == null);
        }

        /// <summary>
        /// Gives the empty span around a position, from 1 ms after the last event stopping at or
        /// before it to 1 ms before the first closed event starting at or after it. Each side
        /// defaults to the position's DayStartDate or DayEndDate. E.g. events ending at 09:00 and
        /// starting at 11:00 with the position at 10:00 give 09:00:00.001–10:59:59.999.
        /// </summary>
        public void GetFakeEventPeriod(DateTime currentPlayPosition, out DateTime startFakeFile, out DateTime endFakeFile)
        {
            var beforeEv = this.Events.LastOrDefault(e => e.StopTime <= currentPlayPosition);
            var afterEv = this.Events.FirstOrDefault(e => e.StopTime.HasValue && e.StartTime >= currentPlayPosition);
            startFakeFile = currentPlayPosition.DayStartDate();
            endFakeFile = currentPlayPosition.DayEndDate();
            if (beforeEv != null && beforeEv.StopTime != null)
            {
                startFakeFile = beforeEv.StopTime.Value.AddMilliseconds(1);
            }

            if (afterEv != null)
            {
                endFakeFile = afterEv.StartTime.AddMilliseconds(-1);
            }
        }

        public clRecordFile GetLastOrDefaultFile(DateTime date)
        {
            var files = this.Events.SelectMany(e => e.RecordFiles);
            // Takes the last closed file in list order whose stop is at or before date.
            return files.LastOrDefault(rf => rf.StopRecord.HasValue && rf.StopRecord.Value <= date);
        }

        public clRecordFile GetNextFile(DateTime date)
        {
            var files =
                this.Events.Where(e => !e.StopTime.HasValue || e.StopTime > date)
                    .SelectMany(e => e.RecordFiles);
            return files.FirstOrDefault(rf => rf.StopRecord.HasValue && rf.StartRecord > date);
        }

        #endregion
    }
}
