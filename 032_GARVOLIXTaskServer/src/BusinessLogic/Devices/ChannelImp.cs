/*
 * Manages channel records for the task server. Loads fill in each channel's record settings,
 * pre-record settings, coupled device, schedule, vendor and stream RTSP links, and saves write
 * those child rows next to the channel row. Add, update and remove run through hooks of the base
 * class. On update, a snapshot of the stored channel is compared with the new one to decide
 * whether to restart recording, pre-record buffering and the archive scheduler; this only happens
 * when the channel's device belongs to the current server. Device recordings are queried through
 * the vendor factory, and live stream parameters come from running online tasks in the satellite
 * task cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.Marshal.SystemParameters;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.Utils;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices
{
    internal class ChannelImp : BusinessLogicBaseImp<MarshalChannel, IChannelRepository, IValidator<MarshalChannel>>,
        IChannelImp, IChannelFacade
    {
        // fields
        public const int PreRecord_InitBitrate = 1024;
        /// <summary>
        /// Default pre-record duration for new settings; 3 lies inside the 1..10 range enforced by
        /// ValidateEntity.
        /// </summary>
        public const int PreRecord_InitDuration = 3;

        /// <summary>
        /// Fields resolved from the IoC container when the instance is constructed, so each
        /// registration must exist by then.
        /// </summary>
        private readonly IArchiveManager _archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
        private readonly IRtspImp _rtspImp = IoCServiceServer.Instance.Get<IRtspImp>();

        private readonly IRtspRepository _rtspRepository = IoCServiceServer.Instance.Get<IRtspRepository>();
        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
        private readonly IArchiveScheduler _archiveScheduler = IoCServiceServer.Instance.Get<IArchiveScheduler>();
        private readonly IChannelRecordSettingsRepository _channelRecordSettingsRepository = IoCServiceServer.Instance.Get<IChannelRecordSettingsRepository>();
        private readonly IChannelPreRecordSettingsRepository _channelPreRecordSettingsRepository = IoCServiceServer.Instance.Get<IChannelPreRecordSettingsRepository>();
        /// <summary>
        /// The device implementation is resolved on the first access to Value rather than at
        /// construction.
        /// </summary>
        private readonly Lazy<IDeviceImp> _deviceImp = new Lazy<IDeviceImp>(() => IoCServiceServer.Instance.Get<IDeviceImp>());

        /// <summary>
        /// FillStreams keeps only these stream types and creates any that are missing, in this
        /// order. RTSP rows are matched to them by the enum's integer value.
        /// </summary>
        public static readonly ReadOnlyCollection<MarshalStreamTypes> UsefulStreamTypes = new ReadOnlyCollection<MarshalStreamTypes>(
            new[] { MarshalStreamTypes.MainStream, MarshalStreamTypes.ExtraStream1 }
            );

        // override methods
        public List<MarshalChannel> GetAllQuickLoad()
        {
            // Loads all channels, then all settings and RTSP rows in three bulk calls and pairs
            // them with channels by Guid in memory, instead of one lookup per channel as in
            // FillData. CoupledDevice, ScheduleGuid and Vendor are not filled here.
            List<MarshalChannel> mChannels = _repository.GetAll();

            // With no channels, the three bulk loads are skipped entirely.
            if (mChannels.Count == 0)
            {
                return mChannels;
            }

            var mChannelRecordSettingsCollection = _channelRecordSettingsRepository.GetAll();
            var mChannelPreRecordSettingsCollection = _channelPreRecordSettingsRepository.GetAll();
            var mRtsps = _rtspImp.GetAll();

            foreach (MarshalChannel mChannel in mChannels)
            {
                // Channels without a stored row get fresh default settings marked IsCreated; these
                // defaults are not written to the repository here.
                mChannel.RecordSettings = mChannelRecordSettingsCollection.FirstOrDefault(rs => rs.ChannelGuid == mChannel.Guid)
                    ?? CreateDefaultRecordSettings(mChannel.Guid);
                mChannel.PreRecordSettings = mChannelPreRecordSettingsCollection.FirstOrDefault(rs => rs.ChannelGuid == mChannel.Guid)
                    ?? CreateDefaultPreRecordSettings(mChannel.Guid);

                FillStreams(mChannel, mRtsps.Where(r => r.ChannelGuid == mChannel.Guid).ToList());
            }

            return mChannels;
        }

        public List<MarshalDeviceRecord> QueryRecordFiles(Guid channel, DateTime start, DateTime end)
        {
            MarshalDevice mDevice;
            // The channel and its CoupledDevice come from the in-memory system perimeter, not the
            // repository.
            MarshalChannel mChannel = _systemPerimeter.GetChannel(channel);
            mDevice = mChannel.CoupledDevice;

            IVendorFactory _vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();

            FindRecordInfo findInfo = mDevice.ToFindRecordInfo(mChannel.ChannelNumber, start, end);
            // Result blocks the calling thread until the vendor search completes; the 30-second
            // TimeSpan is passed to the factory as its limit.
            FindRecordResult queryResult = _vendorFactory.FindDeviceRecordsAsync(mDevice.VendorId, findInfo, null, TimeSpan.FromSeconds(30)).Result;

            // Each found file becomes a record with a new Guid. The event type is cast by numeric
            // value, so both enums must share their underlying numbers.
            List<MarshalDeviceRecord> findedRecords = queryResult.Files.Select(file => new MarshalDeviceRecord {
                Channel = mChannel,
                Guid = Guid.NewGuid(),
                StartTime = file.Start,
                EndTime = file.End,
                Size = file.Size,
                RecordEventType = (MarshalRecordEventType)file.RecordEventType
            }).ToList();

            return findedRecords;
        }

        public bool IsRecording(Guid guidChannel, MarshalRecordEventType eventType)
        {
            // Asks the archive manager for live recording state, not the stored record mode.
            return _archiveManager.IsRecording(guidChannel, eventType);
        }

        public bool IsRecording(Guid guidChannel)
        {
            return _archiveManager.IsRecording(guidChannel);
        }

        public List<MarshalChannel> GetByDeviceGuid(Guid device)
        {
            // FillData runs for each channel, so every channel costs its own device, settings,
            // schedule, vendor and RTSP lookups.
            List<MarshalChannel> channels = _repository.GetByDeviceGuid(device);
            foreach (MarshalChannel mChannel in channels)
            {
                FillData(mChannel);
            }
            return channels;
        }

        public List<MarshalStream> LoadStreams(Guid channelGuid)
        {
            // Returns the perimeter channel's Streams list; a channel missing from the perimeter
            // yields a new empty list instead of null.
            var mChannel = _systemPerimeter.GetChannel(channelGuid);
            if (mChannel != null)
            {
                return mChannel.Streams;
            }
            return new List<MarshalStream>();
        }

        public void DeleteSurvGridLink(Guid guidChannel)
        {
            _repository.DeleteSurvGridLink(guidChannel);
        }

        public bool HasAnyChannels(MarshalConfigServer server, List<Guid> list)
        {
            return _repository.HasAnyChannels(server, list);
        }

        public StreamInfoHelper GetStreamParameters(Guid guidChannel, MarshalStreamTypes streamType)
        {
            List<TaskStatusData> satelliteTasks = SatelliteTaskStatusCache.Instance.GetSatelliteTasks();
            // Searches the satellite cache for an online task whose progress matches both the
            // channel and the numeric stream type. The exact-type comparison skips subclasses of
            // NodeServerStartOnlineTask.
            NodeServerStartOnlineTask onlineTask = satelliteTasks
                .Where(data => data.Task.GetType() == typeof(NodeServerStartOnlineTask))
                .Select(data => (NodeServerStartOnlineTask)data.Task)
                .FirstOrDefault(task => task.ProgressData != null
                    && task.ProgressData.Channel == guidChannel
                    && task.ProgressData.StreamType == (uint)streamType);

            if (onlineTask == null)
            {
                // No running online task gives a placeholder result with 0 and the text "n\\a",
                // without querying any server.
                return new StreamInfoHelper(0, "n\\a");
            }

            MarshalChannel mChannel = _systemPerimeter.GetChannel(guidChannel);
            int vendorId = mChannel.CoupledDevice.VendorId;
            // Parameters are fetched synchronously from the server that hosts the matching online
            // task, using the device's vendor.
            return NodeServerOnlineParametersTask.RunSync(onlineTask.ServerId, vendorId, mChannel, (uint)streamType);
        }

        public List<MarshalChannel> GetAllWithoutRecordFolder(Guid configServerGuid)
        {
            // Caches devices by DeviceGuid so channels on the same device share one lookup. For
            // example, eight channels on two devices cost two GetByGuid calls.
            var deviceCollection = new Dictionary<Guid, MarshalDevice>();
            var channels = _repository.GetAllWithoutRecordFolder(configServerGuid);

            foreach (var channel in channels)
            {
                var deviceExist = deviceCollection.ContainsKey(channel.DeviceGuid);
                var device = deviceExist
                    ? deviceCollection[channel.DeviceGuid]
                    : _deviceImp.Value.GetByGuid(channel.DeviceGuid, false);
                if (!deviceExist)
                {
                    deviceCollection.Add(channel.DeviceGuid, device);
                }

                // The device is assigned before FillData, so FillData's own device lookup is
                // skipped.
                channel.CoupledDevice = device;
                FillData(channel);
            }
            return channels;
        }

        public List<MarshalChannel> GetAllByChannels(List<Guid> channelGuids)
        {
            // Calls GetByGuid once per Guid; the result keeps the order and length of the input
            // list.
            return channelGuids.Select(GetByGuid).ToList();
        }

        public string GetVendorRtspLink(Guid guidChannel, MarshalStreamTypes streamType)
        {
            return _rtspImp.GetVendorStreamRtspLink(guidChannel, streamType);
        }

        public bool IsExist(Guid guid)
        {
            return _repository.IsExist(guid);
        }

        /// <summary>
        /// Out-of-range pre-record values are clamped rather than rejected. For example, Duration 0
        /// becomes 1 and Bitrate 250000 becomes 100000. Channels without pre-record settings pass
        /// through unchanged.
        /// </summary>
        protected override void ValidateEntity(MarshalChannel mEntity)
        {
            base.ValidateEntity(mEntity);

            if (mEntity.PreRecordSettings != null)
            {
                if (mEntity.PreRecordSettings.Duration < 1)
                {
                    mEntity.PreRecordSettings.Duration = 1;
                }

                if (mEntity.PreRecordSettings.Duration > 10)
                {
                    mEntity.PreRecordSettings.Duration = 10;
                }

                if (mEntity.PreRecordSettings.Bitrate < 100)
                {
                    mEntity.PreRecordSettings.Bitrate = 100;
                }

                if (mEntity.PreRecordSettings.Bitrate > 100000)
                {
                    mEntity.PreRecordSettings.Bitrate = 100000;
                }
            }
        }

        protected override void AddEntityInternal(MarshalChannel mEntity)
        {
            // The channel row is created first so the schedule link, record folder link, settings
            // rows and RTSP rows can refer to it.
            _repository.Create(mEntity);
            _repository.SetScheduleId(mEntity);
            _repository.SetRecordFolder(mEntity);

            // creating=true skips the lookup of stored rows, so both settings rows are always
            // created.
            CreateOrUpdateRecordSettings(mEntity, true);
            CreateOrUpdatePreRecordSettings(mEntity, true);

            // Only streams with a non-empty RTSP link get a row on create.
            CreateRtspStreams(mEntity);

            IoCServiceServer.Instance.Get<IAlarmRuleImp>().SecuritySave(mEntity, true);
        }

        protected override void UpdateEntityInternal(MarshalChannel mEntity)
        {
            // Snapshot of the stored channel taken before any change; RestartRecording later
            // compares it with mEntity to detect edits.
            var oldChannel = _repository.GetByGuid(mEntity.Guid).Clone();

            if (oldChannel.RecordSettings == null)
            {
                // When the stored channel has no record settings loaded, both settings objects are
                // loaded from their repositories or defaulted.
                oldChannel.RecordSettings = _channelRecordSettingsRepository.GetByChannelGuid(oldChannel.Guid)
                    ?? CreateDefaultRecordSettings(oldChannel.Guid);
                oldChannel.PreRecordSettings = _channelPreRecordSettingsRepository.GetByChannelGuid(oldChannel.Guid)
                    ?? CreateDefaultPreRecordSettings(oldChannel.Guid);
            }

            // The snapshot's settings are replaced by their Clone results, so the later comparison
            // uses these objects rather than the ones being saved.
            oldChannel.RecordSettings = (MarshalChannelRecordSettings)oldChannel.RecordSettings.Clone();
            oldChannel.PreRecordSettings = (MarshalChannelPreRecordSettings)oldChannel.PreRecordSettings.Clone();

            // Unassigning the record folder stops manual recording and forces the record mode to
            // Off. This goes before _repository.Update so the forced mode is saved.
            if (mEntity.AssignedRecordFolderGuid == null && oldChannel.AssignedRecordFolderGuid != null)
            {
                StopManualRecording(mEntity);
                mEntity.RecordSettings.RecordMode = RecordMode.Stop;
            }

            // Pre-record is disabled whenever the channel has no record folder, not only when the
            // folder has just been removed.
            if (mEntity.AssignedRecordFolderGuid == null && mEntity.PreRecordSettings != null)
            {
                mEntity.PreRecordSettings.IsEnabled = false;
            }

            // Detection rules are toggled only when the motion capability actually changed against
            // the stored state.
            if (mEntity.CanDetectMotion != oldChannel.CanDetectMotion)
            {
                IoCServiceServer.Instance.Get<IAlarmRuleImp>()
                    .ToggleDetectionRules(mEntity.Guid, mEntity.CanDetectMotion);
            }

            _repository.Update(mEntity);

            // setting up links
            _repository.SetScheduleId(mEntity);

            if (mEntity.CoupledDevice == null)
            {
                // The device is required below for the server comparison; loaded with true here,
                // unlike FillData's false.
                mEntity.CoupledDevice = _deviceImp.Value.GetByGuid(mEntity.DeviceGuid, true);
            }

            // With creating=false, the stored rows are read and written only when a compared field
            // differs, or created when none exists.
            CreateOrUpdateRecordSettings(mEntity);
            CreateOrUpdatePreRecordSettings(mEntity);

            CreateOrUpdateRtspStreams(mEntity);

            // Only the server that owns the channel's device updates its perimeter copy and
            // restarts recording. The change event below is raised on every update regardless.
            if (mEntity.CoupledDevice.Server.Equals(ServerNodeParameters.Instance.CurrentServer))
            {
                _systemPerimeter.Update(mEntity);
                RestartRecording(mEntity, oldChannel);
            }

            // The event carries the current server's ID and the saved channel with the Update
            // state.
            var perimeterUpdate = new PerimeterChannelChanged(ServerNodeParameters.Instance.CurrentServer.ServerId, mEntity, PerimeterState.Update);
            EventHolder.Instance.RaiseEvent(perimeterUpdate);
        }

        protected override void RemoveEntityInternal(MarshalChannel mEntity)
        {
            // Settings not loaded on the entity are fetched from the repository before being
            // marked deleted.
            MarshalChannelRecordSettings rs = mEntity.RecordSettings ?? _channelRecordSettingsRepository.GetByChannelGuid(mEntity.Guid);
            rs.SetDeleted();
            _channelRecordSettingsRepository.Delete(rs);

            var sync = new SyncCommandImp<MarshalChannelRecordSettings, IChannelRecordSettingsRepository>(_channelRecordSettingsRepository);//add to sync deletes records
            sync.Save(mEntity.RecordSettings);

            MarshalChannelPreRecordSettings prs = mEntity.PreRecordSettings ?? _channelPreRecordSettingsRepository.GetByChannelGuid(mEntity.Guid);
            prs.SetDeleted();
            _channelPreRecordSettingsRepository.Delete(prs);

            var syncPre = new SyncCommandImp<MarshalChannelPreRecordSettings, IChannelPreRecordSettingsRepository>(_channelPreRecordSettingsRepository);//add to sync deletes records
            syncPre.Save(mEntity.PreRecordSettings);

            // Alarm triggers, source-detection rules and trigger records that point to this
            // channel are removed before the channel row.
            RemoveTriggerAlarmChannelEntitiesLinkedToChannel(mEntity.Guid);
            RemoveAlarmRulesLinkedToChannelSourceDetections(mEntity.Guid);
            RemoveAlarmTriggerRecordsLinkedToChannel(mEntity.Guid);

            DeleteSurvGridLink(mEntity.Guid);
            IoCServiceServer.Instance.Get<IAlarmRuleImp>().SecuritySave(mEntity, false);

            // An archive scheduler job is removed only when the channel has a schedule assigned.
            if (mEntity.ScheduleGuid != Guid.Empty)
            {
                _archiveScheduler.RemoveJob(mEntity.Guid);
            }

            RemoveLinkedRecordFiles(mEntity.Guid);
            RemoveRtspInfo(mEntity.Guid);
            // The channel row is deleted last, after every dependent row and link.
            _repository.Delete(mEntity);
        }

        protected override void BeforeSave(MarshalChannel mEntity)
        {
            // The packet size is normalised on every save, whether creating, updating or deleting.
            mEntity.RecordSettings.RecordingPacketSize = CorrectRecordingPacketSize(mEntity.RecordSettings.RecordingPacketSize);

            if (mEntity.IsDeleted)
            {
                // A channel being deleted has its recording and pre-record buffer stopped, and its
                // queued recording events cleared.
                StopRecordAndPreRecord(mEntity, clearChannelRecordingQueueEvents: true);
            }
        }

        protected override void AfterSave(MarshalChannel mEntity)
        {
            // Copies the saved recording fields onto the perimeter's in-memory channel so running
            // recording reads the new values. Only these five fields are copied, and nothing
            // happens when the channel is not in the perimeter.
            var mChannelInCollection = _systemPerimeter.GetChannel(mEntity.Guid);
            if (mChannelInCollection != null)
            {
                mChannelInCollection.RecordSettings.RecordStreamType = mEntity.RecordSettings.RecordStreamType;
                mChannelInCollection.RecordSettings.RecordingPacketSize = mEntity.RecordSettings.RecordingPacketSize;

                mChannelInCollection.PreRecordSettings.Duration = mEntity.PreRecordSettings.Duration;
                mChannelInCollection.PreRecordSettings.Bitrate = mEntity.PreRecordSettings.Bitrate;
                mChannelInCollection.PreRecordSettings.IsEnabled = mEntity.PreRecordSettings.IsEnabled;
            }
        }

        /// <summary>
        /// Fills only what is missing: the device and both settings objects are kept when already
        /// set, while schedule, vendor and streams are set on every call.
        /// </summary>
        protected override void FillData(MarshalChannel mEntity, bool isLoadChild = true)
        {
            if (mEntity == null)
            {
                return;
            }

            if (mEntity.CoupledDevice == null)
            {
                mEntity.CoupledDevice = _deviceImp.Value.GetByGuid(mEntity.DeviceGuid, false);
            }
            if (mEntity.RecordSettings == null)
            {
                mEntity.RecordSettings = _channelRecordSettingsRepository.GetByChannelGuid(mEntity.Guid)
                    ?? CreateDefaultRecordSettings(mEntity.Guid);
            }
            if (mEntity.PreRecordSettings == null)
            {
                mEntity.PreRecordSettings = _channelPreRecordSettingsRepository.GetByChannelGuid(mEntity.Guid)
                    ?? CreateDefaultPreRecordSettings(mEntity.Guid);
            }

            // The schedule is looked up only when ScheduleGuid is empty.
            mEntity.ScheduleGuid = GetScheduleId(mEntity);
            mEntity.Vendor = GetVendor(mEntity.DeviceGuid);
            // Streams are normalised and given their RTSP links from stored rows.
            FillStreams(mEntity, _rtspImp.FindByChannelGuid(mEntity.Guid));
        }

        private MarshalVendor GetVendor(Guid deviceId)
        {
            return _deviceImp.Value.GetVendor(deviceId);
        }

        private Guid GetScheduleId(MarshalChannel channel)
        {
            // A non-empty ScheduleGuid is kept as is; an empty one is replaced by the schedule
            // found for the channel, or stays Guid.Empty when none is found.
            if (channel.ScheduleGuid == Guid.Empty)
            {
                var schedule = IoCServiceServer.Instance.Get<IScheduleImp>().GetScheduleByChannelGuid(channel.Guid);
                if (schedule != null)
                {
                    return schedule.Guid;
                }
            }

            return channel.ScheduleGuid;
        }

        private void FillStreams(MarshalChannel mChannel, IEnumerable<MarshalRtsp> dbRtspLinks)
        {
            // clear to leave only those streams, that is in UsefulStreamTypes
            var notUsefulStreams = mChannel.Streams.Where(x => !UsefulStreamTypes.Contains(x.Type)).ToList();
            // The unwanted streams are collected into a list first, because removing from a List
            // while enumerating it would throw.
            foreach (var notUsefulStream in notUsefulStreams)
            {
                mChannel.Streams.Remove(notUsefulStream);
            }

            // fill up
            foreach (MarshalStreamTypes mStreamType in UsefulStreamTypes)
            {
                // Each useful type ends up with exactly one stream; a missing one is added with a
                // new Guid and no link.
                MarshalStream mStream = mChannel.Streams.FirstOrDefault(x => x.Type == mStreamType);
                if (mStream == null)
                {
                    mStream = new MarshalStream
                    {
                        Guid = Guid.NewGuid(),
                        Type = mStreamType
                    };
                    mChannel.Streams.Add(mStream);
                }

                // When no RTSP row matches a stream type, the stream keeps whatever RtspLink it
                // already had. For example, a row with Number (int)ExtraStream1 sets only the
                // ExtraStream1 link.
                if (dbRtspLinks != null)
                {
                    // add rtsp links from db to the streams
                    MarshalRtsp rtspForMStreamType = dbRtspLinks.FirstOrDefault(x => x.Number == (int)mStreamType);
                    if (rtspForMStreamType != null)
                    {
                        mStream.RtspLink = rtspForMStreamType.Link;
                    }
                }
            }
        }

        private void StopManualRecording(MarshalChannel mEntity)
        {
            // Stops only the ManualRecord event type for this channel.
            _archiveManager.StopAsync(mEntity, MarshalRecordEventType.ManualRecord);
        }

        private void RestartRecording(MarshalChannel mChannel, MarshalChannel oldChannel)
        {
            //    * если Record Settings были РЕДАКТИРОВАНЫ:
            // в архиволлнере стоп все записи, старт согласно настройкам
            // * если же Record Settings не были редактированы
            // но были изменены настройки PreRecord
            // * в архиволлере ничего не делать,
            // только изменить настройки и стартануть writerPreRecord если надо, если не надо - остановить его

            bool recordSettingsIsEditted = mChannel.RecordSettings.RecordStreamType != oldChannel.RecordSettings.RecordStreamType
                || mChannel.RecordSettings.RecordingPacketSize != oldChannel.RecordSettings.RecordingPacketSize
                || mChannel.RecordSettings.RecordMode != oldChannel.RecordSettings.RecordMode // mode was changed
                || (mChannel.RecordSettings.RecordMode == RecordMode.Schedule // scheduler is on
                    && mChannel.RecordSettings.RecordMode == oldChannel.RecordSettings.RecordMode // mode was not changed
                    && mChannel.ScheduleGuid != oldChannel.ScheduleGuid) // schedule was changed
                || mChannel.AssignedRecordFolderGuid != oldChannel.AssignedRecordFolderGuid; // record folder was changed
            bool preRecordSettingsIsEditted = mChannel.PreRecordSettings.IsEnabled != oldChannel.PreRecordSettings.IsEnabled
                || mChannel.PreRecordSettings.Duration != oldChannel.PreRecordSettings.Duration
                || mChannel.PreRecordSettings.Bitrate != oldChannel.PreRecordSettings.Bitrate;

            // With neither group changed, no archive or scheduler call is made.
            if (!recordSettingsIsEditted && !preRecordSettingsIsEditted)
            {
                return;
            }

            // Without a record folder, recording and pre-record are both stopped, whichever group
            // changed, and no restart follows.
            if (mChannel.AssignedRecordFolderGuid == null)
            {
                StopRecordAndPreRecord(mChannel);
                return;
            }

            if (preRecordSettingsIsEditted)
            {
                RestartRecordingOnPreRecordSettingsChanged(mChannel);
            }

            if (recordSettingsIsEditted)
            {
                // исправление на случай гонки сигналов RecordSettings и PreRecordSettings: перестартовка должна быть позже
                if (preRecordSettingsIsEditted)
                {
                    // The delayed restart runs on a continuation after 5000 ms, so
                    // RestartRecording returns before it. CancellationToken.None means the delay
                    // cannot be cancelled, and mChannel and oldChannel are captured as they are
                    // now.
                    TaskHelper.DelayTask(5000, CancellationToken.None).ContinueWith(t => RestartRecordingOnRecordSettingsChanged(mChannel, oldChannel));
                }
                else
                {
                    RestartRecordingOnRecordSettingsChanged(mChannel, oldChannel);
                }
            }
        }

        private void StopRecordAndPreRecord(MarshalChannel mChannel, bool clearChannelRecordingQueueEvents = false)
        {
            // Stops every event recording of the channel and also its pre-record buffer writer.
            _archiveManager.StopAllEventsAsync(mChannel, clearChannelRecordingQueueEvents);
            _archiveManager.StopWriteToBufferAsync(mChannel.Guid);
        }

        /// <summary>Clamps the packet size to write to the configured limits.</summary>
        private long CorrectRecordingPacketSize(long recordingPacketSize)
        {
            // Zero means unset and yields the default size; other values are clamped between the
            // min and max, all given in units of Megabyte. For example, if Megabyte were 1048576
            // and the minimum 10, an input of 5242880 becomes 10485760. Negative input also falls
            // to the minimum.
            var commonSettings = ServerNodeParameters.Instance.CommonParameters;

            if (recordingPacketSize == 0)
            {
                return commonSettings.RecordMode_Channel_DefaultPackageSize * commonSettings.Megabyte;
            }

            if (recordingPacketSize < commonSettings.RecordMode_Channel_MinPackageSize * commonSettings.Megabyte)
            {
                return commonSettings.RecordMode_Channel_MinPackageSize * commonSettings.Megabyte;
            }

            if (recordingPacketSize > commonSettings.RecordMode_Channel_MaxPackageSize * commonSettings.Megabyte)
            {
                return commonSettings.RecordMode_Channel_MaxPackageSize * commonSettings.Megabyte;
            }

            return recordingPacketSize;
        }

        private void RemoveAlarmRulesLinkedToChannelSourceDetections(Guid channelGuid)
        {
            IoCServiceServer.Instance.Get<IAlarmSourceDetectionImp>().RemoveLinkedAlarmRulesForChannel(channelGuid);
        }

        private void RemoveAlarmTriggerRecordsLinkedToChannel(Guid channelGuid)
        {
            IoCServiceServer.Instance.Get<ITriggerRecordChannelImp>().RemoveTriggersLinkedToChannel(channelGuid);
        }

        private void RemoveLinkedRecordFiles(Guid channelGuid)
        {
            _repository.RemoveLinkedRecordFiles(channelGuid);
        }

        private void RemoveRtspInfo(Guid channelGuid)
        {
            // Every RTSP row of the channel is deleted, one repository call per row.
            List<MarshalRtsp> rtsps = _rtspRepository.FindByChannelGuid(channelGuid);
            foreach (MarshalRtsp rtsp in rtsps)
            {
                _rtspRepository.Delete(rtsp);
            }
        }

        private MarshalChannelRecordSettings CreateDefaultRecordSettings(Guid channelGuid)
        {
            // Default record settings use mode Stop, stream type 1 and the server's default
            // portion size. They are only marked IsCreated and are not saved here.
            var mRs = new MarshalChannelRecordSettings
            {
                IsCreated = true,
                Guid = Guid.NewGuid(),
                ChannelGuid = channelGuid,
                RecordMode = RecordMode.Stop,
                RecordStreamType = 1,
                RecordingPacketSize = ServerNodeParameters.Instance.DefaultNewPortionRecordedSize
            };

            return mRs;
        }

        private MarshalChannelPreRecordSettings CreateDefaultPreRecordSettings(Guid channelGuid)
        {
            // Default pre-record settings use the init bitrate and duration; IsEnabled is left at
            // its default value.
            var mPrs = new MarshalChannelPreRecordSettings
            {
                IsCreated = true,
                Guid = Guid.NewGuid(),
                ChannelGuid = channelGuid,
                Bitrate = PreRecord_InitBitrate,
                Duration = PreRecord_InitDuration
            };

            return mPrs;
        }

        private void RemoveTriggerAlarmChannelEntitiesLinkedToChannel(Guid channelGuid)
        {
            IoCServiceServer.Instance.Get<ITriggerAlarmChannelImp>().RemoveByChannel(channelGuid);
            IoCServiceServer.Instance.Get<ITriggerPresetTransferImp>().RemoveTriggersLinkedToChannel(channelGuid);
        }

        private void CreateOrUpdateRecordSettings(MarshalChannel mEntity, bool creating = false)
        {
            // Missing settings are replaced by defaults; the created and edited flags are reset
            // before the flag for the chosen action is set.
            var mRs = mEntity.RecordSettings ?? CreateDefaultRecordSettings(mEntity.Guid);

            if (mRs != null)
            {
                mRs.ResetCreated();
                mRs.ResetEdited();

                MarshalChannelRecordSettings oldMRs = null;
                if (!creating)
                {
                    // The comparison is made against the stored row, not against the update
                    // snapshot.
                    oldMRs = _channelRecordSettingsRepository.GetByChannelGuid(mEntity.Guid);
                }

                if (oldMRs == null)
                {
                    mRs.SetCreated();

                    // The channel back-reference and ChannelGuid are set only when a new row is
                    // created.
                    mRs.Channel = mEntity;
                    mRs.ChannelGuid = mEntity.Guid;

                    _channelRecordSettingsRepository.Create(mRs);
                }
                else if (oldMRs.RecordMode != mRs.RecordMode
                         || oldMRs.RecordStreamType != mRs.RecordStreamType
                         || oldMRs.RecordingPacketSize != mRs.RecordingPacketSize)
                {
                    mRs.SetEdited();
                    _channelRecordSettingsRepository.Update(mRs);
                }
            }
        }

        private void CreateOrUpdatePreRecordSettings(MarshalChannel mEntity, bool creating = false)
        {
            // Same create-or-update flow as the record settings. Here five fields are compared,
            // including both buffer sizes, which are not otherwise touched in this class.
            var mPrs = mEntity.PreRecordSettings ?? CreateDefaultPreRecordSettings(mEntity.Guid);
            if (mPrs != null)
            {
                mPrs.ResetCreated();
                mPrs.ResetEdited();

                MarshalChannelPreRecordSettings oldMPrs = null;
                if (!creating)
                {
                    oldMPrs = _channelPreRecordSettingsRepository.GetByChannelGuid(mEntity.Guid);
                }

                if (oldMPrs == null)
                {
                    mPrs.SetCreated();

                    mPrs.Channel = mEntity;
                    mPrs.ChannelGuid = mEntity.Guid;

                    _channelPreRecordSettingsRepository.Create(mPrs);
                }
                else if (oldMPrs.Bitrate != mPrs.Bitrate
                         || oldMPrs.BufferSize != mPrs.BufferSize
                         || oldMPrs.BufferSizeByte != mPrs.BufferSizeByte
                         || oldMPrs.Duration != mPrs.Duration
                         || oldMPrs.IsEnabled != mPrs.IsEnabled)
                {
                    mPrs.SetEdited();
                    _channelPreRecordSettingsRepository.Update(mPrs);
                }
            }
        }

        private void RestartRecordingOnPreRecordSettingsChanged(MarshalChannel mChannel)
        {
            // The buffer writer is started or stopped to match IsEnabled; no other recording is
            // touched.
            if (mChannel.PreRecordSettings.IsEnabled)
            {
                _archiveManager.StartWriteToBufferAsync(mChannel.Guid);
            }
            else
            {
                _archiveManager.StopWriteToBufferAsync(mChannel.Guid);
            }
        }

        private void RestartRecordingOnRecordSettingsChanged(MarshalChannel mChannel, MarshalChannel oldChannel)
        {
            // устанавливаем в свойства каналов из коллекции RecordStreamType, чтобы при начале записи считать ссылку
            if (mChannel.RecordSettings.RecordStreamType != oldChannel.RecordSettings.RecordStreamType)
            {
                MarshalChannel mChannelInCollection = _systemPerimeter.GetChannel(mChannel.Guid);
                mChannelInCollection.RecordSettings.RecordStreamType = mChannel.RecordSettings.RecordStreamType;
            }

            // The device is loaded when missing, so the archive calls below receive a channel with
            // its device set.
            if (mChannel.CoupledDevice == null)
            {
                mChannel.CoupledDevice = _deviceImp.Value.GetByGuid(mChannel.DeviceGuid, true);
            }

            // In Schedule mode, entering Schedule or switching schedules stops ordinary recording
            // and re-initialises the scheduler job for the channel. An unchanged schedule only
            // restarts ordinary recording.
            if (mChannel.RecordSettings.RecordMode == RecordMode.Schedule)
            {
                if (oldChannel.RecordSettings.RecordMode != RecordMode.Schedule
                    || oldChannel.ScheduleGuid != mChannel.ScheduleGuid)
                {
                    _archiveManager.StopAsync(mChannel, MarshalRecordEventType.Ordinary); //stop if scheduler off or channel-schedule partly overlaps scheduleDate

                    // script задачи чтобы работал scheduler
                    _archiveScheduler.Initialization(mChannel.Guid);
                }
                else
                {
                    _archiveManager.RestartAsync(mChannel.Guid, MarshalRecordEventType.Ordinary); // to change packetSize/rtsp Link(custom/Primary|Secondary)
                }
            }
            else
            {
                // Any mode other than Schedule removes the scheduler job first; Stop then stops
                // ordinary recording, and other modes restart it.
                _archiveScheduler.RemoveJob(mChannel.Guid);

                if (mChannel.RecordSettings.RecordMode == RecordMode.Stop)
                {
                    _archiveManager.StopAsync(mChannel, MarshalRecordEventType.Ordinary);
                }
                else
                {
                    _archiveManager.RestartAsync(mChannel.Guid, MarshalRecordEventType.Ordinary); // to change packetSize/rtsp Link(custom/Primary|Secondary)
                }
            }
        }

        private void CreateRtspStreams(MarshalChannel channel)
        {
            foreach (var mStream in channel.Streams)
            {
                // Streams with a null or empty link are skipped, so no RTSP row is created for
                // them.
                if (string.IsNullOrEmpty(mStream.RtspLink))
                {
                    continue;
                }

                var mRtsp = new MarshalRtsp
                {
                    Guid = Guid.NewGuid(),
                    ChannelGuid = channel.Guid,
                    Number = (int)mStream.Type,
                    Link = mStream.RtspLink
                };

                mRtsp.SetCreated();
                _rtspRepository.Create(mRtsp);
            }
        }

        private void CreateOrUpdateRtspStreams(MarshalChannel channel)
        {
            List<MarshalRtsp> rtsps = _rtspRepository.FindByChannelGuid(channel.Guid);
            foreach (MarshalStream mStream in channel.Streams)
            {
                // Rows are matched to streams by Number equal to the stream type's integer value;
                // a matched row is written only when its link differs.
                MarshalRtsp mRtsp = rtsps.FirstOrDefault(r => r.Number == (int)mStream.Type);
                if (mRtsp != null)
                {
                    if (mRtsp.Link != mStream.RtspLink)
                    {
                        mRtsp.Link = mStream.RtspLink;

                        mRtsp.SetEdited();
                        _rtspRepository.Update(mRtsp);
                    }
                    continue;
                }

                // Streams without a stored row get one even when their link is empty, unlike
                // CreateRtspStreams. Stored rows for stream types the channel no longer has are
                // left in place.
                mRtsp = new MarshalRtsp
                {
                    ChannelGuid = channel.Guid,
                    Guid = Guid.NewGuid(),
                    Link = mStream.RtspLink,
                    Number = (int)mStream.Type,
                    IsCreated = true
                };

                _rtspRepository.Create(mRtsp);
            }
        }
    }
}
