/*
 * Converts between the server's archive-event transfer object and a client-side event that holds
 * its channel and record files, and runs static queries against one configured server. Each query
 * gets that server's archive-event facade from ProcessManager and forwards its arguments
 * unchanged. Where events come back, each returned transfer object is wrapped by the constructor
 * into a new list, so every call yields fresh client objects. CreateMarshal goes the other way
 * when an event is sent back, and Clone gives a shallow copy. The two counting helpers time their
 * remote call and log the returned number with the elapsed milliseconds.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Client.Archive
{
    public class clArchiveEvent : clConfigServerObject, ICloneable
    {
        private Guid _channelGuid;
        private clChannel _channel;
        private MarshalRecordEventType _eventType;
        private DateTime _startTime;
        private DateTime? _stopTime;
        private Guid _externalEvent;
        /// <summary>
        /// Starts as an empty list so the constructor can append converted record files directly;
        /// the setter replaces the whole list rather than its contents.
        /// </summary>
        private IList<clRecordFile> _recordFiles = new List<clRecordFile>();

        public Guid ChannelGuid
        {
            get { return _channelGuid; }
            set { _channelGuid = value; }
        }

        public clChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        public MarshalRecordEventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime? StopTime
        {
            get { return _stopTime; }
            set { _stopTime = value; }
        }

        public Guid ExternalEvent
        {
            get { return _externalEvent; }
            set { _externalEvent = value; }
        }

        public IList<clRecordFile> RecordFiles
        {
            get { return _recordFiles; }
            set { _recordFiles = value; }
        }

        public clArchiveEvent(MarshalArchiveEvent mEvent)
        {
            Guid = mEvent.Guid;
            IsCreated = mEvent.IsCreated;
            IsEdited = mEvent.IsEdited;
            IsDeleted = mEvent.IsDeleted;
            Server = new clConfigServer(mEvent.Server);
            ChannelGuid = mEvent.ChannelGuid;
            EventType = mEvent.EventType;
            StartTime = mEvent.StartTime;
            StopTime = mEvent.StopTime;
            ExternalEvent = mEvent.ExternalEvent;

            // The channel is optional in the transfer object; when it is absent, Channel stays
            // null and only ChannelGuid identifies the channel.
            if (mEvent.Channel != null )
            {
                Channel = new clChannel(mEvent.Channel);
            }

            // Each transfer record file becomes its own clRecordFile, in the same order;
            // mEvent.RecordFiles must be non-null for this loop, and an empty list leaves
            // RecordFiles empty.
            foreach (var recordFile in mEvent.RecordFiles)
            {
                RecordFiles.Add(new clRecordFile(recordFile));
            }
        }

        public static IList<clArchiveEvent> GetArchiveEvents(clConfigServer server, Guid channel, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
        {
            // The optional recordEventType is forwarded unchanged, null included, and the client
            // applies no filtering of its own to the result.
            var res = ProcessManager.GetArchiveEventFacade(server).GetArchiveEvents(channel, fromDt, toDt, recordEventType);

            return res.Select(mEvent => new clArchiveEvent(mEvent)).ToList();
        }

        /// <summary>
        /// Works like GetArchiveEvents but calls the facade's intersection query with minGap, which
        /// is passed through without any check of its sign or size.
        /// </summary>
        public static IList<clArchiveEvent> GetArchiveEventsIntersection(clConfigServer server, Guid channel, DateTime fromDt, DateTime toDt, int minGap, MarshalRecordEventType? recordEventType = null)
        {
            var res = ProcessManager.GetArchiveEventFacade(server).GetArchiveEventsIntersection(channel, fromDt, toDt, minGap, recordEventType);

            return res.Select(mEvent => new clArchiveEvent(mEvent)).ToList();
        }

        /// <summary>
        /// This overload asks for one date instead of a range; the result list is built the same
        /// way.
        /// </summary>
        public static IList<clArchiveEvent> GetArchiveEvents(clConfigServer server, Guid channel, DateTime date)
        {
            var res = ProcessManager.GetArchiveEventFacade(server).GetArchiveEvents(channel, date);

            return res.Select(mEvent => new clArchiveEvent(mEvent)).ToList();
        }

        /// <summary>
        /// Метод возвращает список дней, в которые есть записи в архиве
        /// </summary>
        /// <param name="server"></param>
        /// <param name="channels"></param>
        /// <param name="fromDt"></param>
        /// <param name="toDt"></param>
        /// <returns></returns>
        public static List<DateTime> GetEventsByDay(clConfigServer server, List<Guid> channels, DateTime fromDt, DateTime toDt)
        {
            // The list of days comes straight from the facade, with no wrapping or sorting on the
            // client.
            return ProcessManager.GetArchiveEventFacade(server).GetEventsByDay(channels, fromDt, toDt);
        }

        public static bool HasEvents(clConfigServer server, Guid channel, DateTime fromDt, DateTime toDt)
        {
            return ProcessManager.GetArchiveEventFacade(server).HasEvents(channel, fromDt, toDt);
        }

        public static int CountEvents(clConfigServer server, Guid channelId, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
        {
            return ProcessManager.GetArchiveEventFacade(server).CountEvents(channelId, fromDt, toDt, recordEventType);
        }

        public static int CountRecordFilesGroupNumber(clConfigServer server, Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var res = 0;
            try
            {
                // When the server's metadata reports it inactive, the method returns 0 without
                // calling the facade, and the finally block still logs a returned number of 0.
                var serverMetadata = ServerHolder.Instance.Get(server.ServerId);
                if (!serverMetadata.IsActive)
                {
                    return 0;
                }
                res = ProcessManager.GetArchiveEventFacade(server).CountRecordFilesGroupNumber(channelGuid, fromDt, toDt, minGap);
            }
            finally
            {
                // Runs on every exit, including the early return and a facade call that throws; in
                // the throwing case res is still 0 when logged, and the exception then propagates.
                stopwatch.Stop();
                var message = string.Format("CountRecordFilesGroupNumber - request timing - Returned Number={0}. Time elapsed = {1} ms", res, stopwatch.ElapsedMilliseconds);
                Logger.Info(message);
            }

            return res;
        }

        public static int CountEventsIntersection(clConfigServer server, Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGap)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // There is no try/finally here, so if the facade call throws, nothing is logged and
            // the exception reaches the caller.
            var res = ProcessManager.GetArchiveEventFacade(server).CountEventsIntersection(channelGuid, fromDt, toDt, recordEventType, minGap);

            stopwatch.Stop();
            var message = string.Format("CountEventsIntersection - request timing - Returned Number={0}. Time elapsed = {1} ms", res, stopwatch.ElapsedMilliseconds);
            Logger.Info(message);

            return res;
        }

        /// <summary>
        /// Declared with new, so it hides the base CreateMarshal: this version runs only when
        /// called through a clArchiveEvent reference, and a call through the base type gets the
        /// base method.
        /// </summary>
        new public MarshalArchiveEvent CreateMarshal()
        {
            // The channel travels only as ChannelGuid; the Channel object itself is not put into
            // the transfer object.
            var mArchiveEvent=  new MarshalArchiveEvent(Server.CreateMarshal())
                                    {
                                        Guid = Guid,
                                        IsCreated = IsCreated,
                                        IsEdited = IsEdited,
                                        IsDeleted = IsDeleted,
                                        ChannelGuid = ChannelGuid,
                                        EventType = EventType,
                                        StartTime = StartTime,
                                        StopTime = StopTime,
                                        ExternalEvent = ExternalEvent,
                                        RecordFiles = new List<MarshalRecordFile>(),
                                    };
            // Record files are converted one by one into the fresh list created above, keeping
            // their order.
            foreach (var clRecordFile in RecordFiles)
            {
                mArchiveEvent.RecordFiles.Add(clRecordFile.CreateMarshal());
            }
            return mArchiveEvent;
        }

        /// <summary>
        /// Метод возвращает сгруппированные сессии записей для указанного канала за запрошенный интревал
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="fromDt"></param>
        /// <param name="toDt"></param>
        /// <param name="minGap"></param>
        /// <returns></returns>
        public static IList<clArchiveEvent> GetGroupedRecordFilesFromInterval(clChannel channel, DateTime fromDt, DateTime toDt, int minGap)
        {
            // Both the server and the channel id are taken from the given channel, so channel and
            // its Server must be set.
            var res = ProcessManager.GetArchiveEventFacade(channel.Server).GetGroupedRecordFilesFromInterval(channel.Guid, fromDt, toDt, minGap);

            return res.Select(mEvent => new clArchiveEvent(mEvent)).ToList();
        }

        public object Clone()
        {
            // MemberwiseClone is shallow: the copy shares the same RecordFiles list, Channel and
            // Server objects, so adding a file through one event also shows in the other.
            return MemberwiseClone();
        }
    }
}
