/*
 * Wraps one archive event and passes it to a recording manager. Starting passes the event to the
 * manager's add call, and stopping sets a stop time if none exists and passes the event to the
 * manager's update call. Start can run on the caller's thread or inside a ThreadedTaskPool task.
 * Both start and stop log before and after the call, and they catch a thread abort and log it
 * instead of rethrowing.
 */
using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;


namespace GARVOLIX.TaskServer.ArchiveService.Recording
{
    internal class RecordingEventThread : RecordingObject, IRecordingEventThread
    {
        private MarshalArchiveEvent _archiveEvent;

        private readonly IRecordingQueueEventsManagment _recordingManagment;
        private readonly IRecordingLoggerImp _loggerImp;

        public RecordingEventThread(MarshalArchiveEvent archiveEvent, IRecordingQueueEventsManagment recordingManagment, IRecordingLoggerImp loggerImp)
        {
            ThrowIfArgumentNull(archiveEvent, "archiveEvent is null");
            ThrowIfArgumentNull(loggerImp, "loggerImp is null");

            _archiveEvent = archiveEvent;
            _recordingManagment = recordingManagment;
            _loggerImp = loggerImp;
        }

        public MarshalArchiveEvent ArchiveEvent
        {
            get
            {
                return _archiveEvent;
            }

            set
            {
                _archiveEvent = value;
            }
        }

        public void StartAsync()
        {
            // The task label carries the event's channel guid and start time, read at the moment
            // StartAsync is called.
            var task = new ThreadedTaskPool(t => StartInternal(), null, string.Format("RecordingEventThread Execute archiveEvent Channel {0}, start {1}", ArchiveEvent.ChannelGuid, ArchiveEvent.StartTime), true);
            task.Start();
        }

        public void StartSync()
        {
            StartInternal();
        }

        public void Stop()
        {
            StopInternal();
        }

        /// <summary>
        /// The exception always names "arg" as the parameter, so only the message tells which
        /// argument was null.
        /// </summary>
        private void ThrowIfArgumentNull(Object arg, string message)
        {
            if (arg == null)
                throw new ArgumentNullException("arg", message);
        }

        private void StartInternal()
        {
            try
            {
                _loggerImp.Debug("Запись события в БД. Старт. EventType: {0}, guid: {1} Start: {2}", _archiveEvent.EventType, _archiveEvent.Guid, _archiveEvent.StartTime);
                // The "completed" message that follows only means this call has returned.
                _recordingManagment.StartAddAsync(ArchiveEvent);
                _loggerImp.Debug("Запись события в БД. Завершено.");
            }
            catch (ThreadAbortException)
            {
                _loggerImp.Debug("!!!Событие прервано пользователем!!!");
            }
        }

        private void StopInternal()
        {
            try
            {
                // An existing stop time is kept. Otherwise the local current time is stamped, so
                // an event stopped with no StopTime is updated with DateTime.Now.
                if (!ArchiveEvent.StopTime.HasValue)
                    ArchiveEvent.StopTime = DateTime.Now;

                // The value logged after "Start" is the stop time.
                _loggerImp.Debug("Остановка события в БД. Старт. EventType: {0}, Start: {1}", _archiveEvent.EventType, _archiveEvent.StopTime);
                _recordingManagment.StartUpdateAsync(ArchiveEvent);
                _loggerImp.Debug("Остановка события. Завершено.");
            }
            catch (ThreadAbortException)
            {
                _loggerImp.Debug("Событие прервано пользователем");              
            }            
        }

        /// <summary>
        /// Disposal only logs and sends no update, so Stop must be called for the stop time to
        /// reach the manager.
        /// </summary>
        protected override void DisposeObject()
        {
            _loggerImp.Debug("RecordingEventThread Dispose.");
        }

    }
}
