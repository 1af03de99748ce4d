/*
 * A front for the archive service: most operations, from starting and stopping recording to
 * questions about what is recording, go straight to the record service. Its own logic lies in
 * three places. Reserve checks each configured record folder against its size limit and asks the
 * cleaner strategy to free any shortfall. Initialization starts recording or pre-record buffering
 * for the channels found in the system perimeter, and SweepDatabase runs database maintenance.
 * Overloads that take a channel guid resolve the channel through the system perimeter before
 * delegating.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.RecordingChannelState;
using GARVOLIX.Repository.Utils;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.ArchiveService.Manager
{
    internal class ArchiveManager : RecordingObject, IArchiveManager
    {
        private readonly ISystemPerimeter _systemPerimeter;
        private readonly IArchiveSettingsImp _archiveSettingsImp;
        private readonly IArchiveCleanerDirectoryHelper _archiveDirectoryHelper;
        private readonly IRecordService _recordService;

        /// <summary>
        /// The perimeter, settings and record service are checked through ExceptionHelper before
        /// any field is set.
        /// </summary>
        public ArchiveManager(ISystemPerimeter systemPerimeter,
            IArchiveSettingsImp archiveSettingsImp,
            IRecordService recordService,
            IArchiveCleanerDirectoryHelper archiveCleanerDirectoryHelper
            )
        {
            ExceptionHelper.ThrowIfArgumentIsNull(systemPerimeter, "systemPerimeter is null");
            ExceptionHelper.ThrowIfArgumentIsNull(archiveSettingsImp, "archiveSettingsImp is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordService, "recordService is null");

            _systemPerimeter = systemPerimeter;
            _archiveSettingsImp = archiveSettingsImp;
            _archiveDirectoryHelper = archiveCleanerDirectoryHelper;
            _recordService = recordService;
        }

        public void Restore(DateTime dateLimit)
        {
            // Restoring up to dateLimit is left entirely to the record service.
            _recordService.Restore(dateLimit);
        }

        public void Reserve()
        {
            // Settings are read again on each call, so folders added since the last reservation
            // are included.
            MarshalArchiveSettings settings = _archiveSettingsImp.Get();

            foreach (MarshalRecordFolder recordFolder in settings.RecordFolders)
            {
                Reserve(recordFolder);
            }
        }

        public void Reserve(MarshalRecordFolder recordFolder)
        {
            // The directory is ensured first so that the cleaning and free-space steps below have
            // a folder to work on.
            _archiveDirectoryHelper.CreateDirectoryIfNotExist(recordFolder.Path);

            // A folder flagged IsCreated goes through CleanDirectory before its free space is
            // measured.
            if (recordFolder.IsCreated)
            {
                _archiveDirectoryHelper.CleanDirectory(recordFolder.Path);
            }

            // GetFreeSpace measures the folder against MaxSize; a zero or positive result means
            // the limit is not exceeded and nothing is freed.
            var selectionFileSizeForDeletionInfo = _archiveDirectoryHelper.GetFreeSpace(recordFolder.Path, recordFolder.MaxSize);

            if (selectionFileSizeForDeletionInfo >= 0)
            {
                return;
            }

            // A negative result is the shortfall and is passed on as a positive amount, e.g. -500
            // asks the cleaner strategy to free 500 in the unit the helper reports, without
            // recalculating space.
            _recordService.CleanerStrategy.StartWithoutCalculateSpaceAsync(recordFolder, Math.Abs(selectionFileSizeForDeletionInfo));
        }

        public void StartCleanEventRemovedByRing()
        {
            // Ring-based cleaning and general cleaning both run through the record service's
            // current cleaner strategy.
            _recordService.CleanerStrategy.CleanByRing();
        }

        public void Clean()
        {
            _recordService.CleanerStrategy.Clean();
        }

        public void SweepDatabase()
        {
            // A new maintenance object is created for each sweep.
            var repo = new DbMaintanace();
            repo.StartDbSweep();
        }

        public void Initialization()
        {
            // Every channel of every device is visited. Schedule mode wins, so a scheduled channel
            // with pre-recording enabled gets ordinary recording and no buffer, and a channel with
            // neither setting gets nothing.
            foreach (MarshalDevice mDevice in _systemPerimeter.GetDevices())
            {
                foreach (MarshalChannel mChannel in mDevice.Channels)
                {
                    if (mChannel.RecordSettings.RecordMode == RecordMode.Schedule)
                    {
                        Logger.Debug(Resource.ArchiveManager_RunningChannelDuringInitialization,
                            mChannel.CoupledDevice.Name, mChannel.Name);

                        // Scheduled channels start through the async path with the Ordinary event
                        // type.
                        StartAsync(mChannel, MarshalRecordEventType.Ordinary);
                    }
                    else if (mChannel.PreRecordSettings.IsEnabled)
                    {
                        Logger.Debug(Resource.ArchiveManager_StartPreRecordingInitializing,
                           mChannel.CoupledDevice.Name, mChannel.Name);

                        StartWriteToBufferAsync(mChannel.Guid);
                    }
                }
            }
        }

        #region Public methods

        public void StartWriteToBufferSync(Guid channelGuid)
        {
            // The sync and async pairs below differ only in which record service method they call.
            _recordService.StartWithBufferSync(channelGuid);
        }

        public void StartWriteToBufferAsync(Guid channelGuid)
        {
            _recordService.StartWithBufferAsync(channelGuid);
        }

        public void StartSync(MarshalArchiveEvent archiveEvent)
        {
            _recordService.StartSync(archiveEvent);
        }

        public void StartAsync(MarshalArchiveEvent archiveEvent)
        {
            _recordService.StartAsync(archiveEvent);
        }

        public void StartSync(MarshalChannel channel, MarshalRecordEventType eventType)
        {
            _recordService.StartSync(channel, eventType);
        }

        public void StartAsync(MarshalChannel channel, MarshalRecordEventType eventType)
        {
            _recordService.StartAsync(channel, eventType);
        }

        public void StopSync(MarshalArchiveEvent archiveEvent)
        {
            _recordService.StopSync(archiveEvent);
        }

        /// <summary>
        /// Останавливает запись по всем событиям
        /// </summary>
        public void StopSync(MarshalChannel channel, bool clearChannelRecordingQueueEvents = false)
        {
            _recordService.StopSync(channel, clearChannelRecordingQueueEvents);
        }

        public void StopAsync(MarshalArchiveEvent archiveEvent)
        {
            _recordService.StopAsync(archiveEvent);
        }

        /// <summary>
        /// Останавливает запись либо по конкретному событию, либо по всем сразу
        /// </summary>  
        public void StopAsync(MarshalChannel channel, MarshalRecordEventType eventType, DateTime? date = null)
        {
            _recordService.StopAsync(channel, eventType, date);
        }

        public void StopAsync(Guid channelGuid, MarshalRecordEventType eventType, DateTime? date = null)
        {
            // The channel is looked up in the system perimeter and then handled like the channel
            // overload.
            var mChannel = _systemPerimeter.GetChannel(channelGuid);
            StopAsync(mChannel, eventType, date);
        }

        public void StopWriteToBufferAsync(Guid channelGuid)
        {
            _recordService.StopWriteToBufferAsync(channelGuid);
        }


        /// <summary>
        /// Останавливает запись по всем событиям
        /// </summary>
        public void StopAllEventsAsync(MarshalChannel mChannel, bool clearChannelRecordingQueueEvents = false)
        {
            _recordService.StopAllEventsAsync(mChannel, clearChannelRecordingQueueEvents);
        }

        public void RestartAsync(Guid channelGuid, MarshalRecordEventType eventType)
        {
            // Same lookup as the guid overload of StopAsync; the restart itself is delegated.
            var mChannel = _systemPerimeter.GetChannel(channelGuid);
            _recordService.RestartAsync(mChannel, eventType);
        }

        #endregion

        public bool IsRecording(MarshalArchiveEvent archiveEvent)
        {
            return _recordService.IsRecording(archiveEvent);
        }

        public bool IsRecording(Guid channelGuid)
        {
            return _recordService.IsRecording(channelGuid);
        }

        public bool IsRecording(Guid guidChannel, MarshalRecordEventType eventType)
        {
            return _recordService.IsRecording(guidChannel, eventType);
        }

        public IEnumerable<MarshalRecordEventType> GetRecordingTypes(Guid guidChannel)
        {
            return _recordService.GetRecordingTypes(guidChannel);
        }

        public List<Guid> RecordingChannelGuids
        {
            // These properties add nothing of their own; each returns what the matching record
            // service property returns.
            get { return _recordService.RecordingChannelGuids; }
        }

        public List<RecordingChannel> RecordingChannels
        {
            get { return _recordService.RecordingChannels; }
        }

        public List<RecordingChannel> PreRecordingChannels
        {
            get { return _recordService.PreRecordingChannels; }
        }

        public MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid)
        {
            // The queue lookups and the node update below are forwarded unchanged.
            return _recordService.GetExternalEventFromQueue(externalEventGuid);
        }

        public List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid)
        {
            return _recordService.GetRecordFileFromQueue(eventGuid);
        }

        public List<MarshalArchiveEvent> GetEvents()
        {
            return _recordService.GetEvents();
        }

        public List<MarshalRecordFile> GetFiles()
        {
            return _recordService.GetFiles();
        }

        public void UpdateEventsFromNodes(List<MarshalArchiveEvent> events, List<MarshalRecordFile> files)
        {
            _recordService.UpdateEventsFromNodes(events, files);
        }

        protected override void DisposeObject()
        {
            // Only the record service is disposed here.
            _recordService.Dispose();
        }
    }
}
