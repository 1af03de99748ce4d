/*
 * Manages archive record folders: it checks candidate folder paths, creates, updates and removes
 * folder rows through the repository, keeps each channel's AssignedRecordFolderGuid in step with
 * the folder's channel list, and reserves disk space through the archive manager when the folder
 * is on the current server node. CanCreate runs the checks and returns the results as messages
 * instead of throwing. The Add, Update and Remove overrides chain space reservation,
 * archive-settings creation, channel reassignment, row writes and system-log entries in a fixed
 * order. Reads go through FillData, which limits Channels to those the current client may see.
 * Dependencies are resolved from IoCServiceServer, some of them lazily.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using System.Threading.Tasks;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings
{
    internal class RecordFolderImp : BusinessLogicBaseImp<MarshalRecordFolder, IRecordFolderRepository, IValidator<MarshalRecordFolder>>, IRecordFolderImp, IRecordFolderFacade
    {
        /// <summary>
        /// These two services are resolved on the first access to Value, while the three fields
        /// below are resolved when the instance is built.
        /// </summary>
        private readonly Lazy<IChannelImp> _channelImp = new Lazy<IChannelImp>(IoCServiceServer.Instance.Get<IChannelImp>);
        private readonly Lazy<ISystemLogImp> _systemLog = new Lazy<ISystemLogImp>(IoCServiceServer.Instance.Get<ISystemLogImp>);
        private readonly IRecordFileRepository _recordFileRepository = IoCServiceServer.Instance.Get<IRecordFileRepository>();
        private readonly IUserImp _userImp = IoCServiceServer.Instance.Get<IUserImp>();
        private readonly IFolderBrowserImp _folderBrowserImp = IoCServiceServer.Instance.Get<IFolderBrowserImp>();

        /// <summary>
        /// Used for integer division, so sizes are shown in whole gigabytes with the fraction
        /// dropped: 5368709120 / 1073741824 = 5, and a quota of 5.9 GB also shows as 5.
        /// </summary>
        private const int BytesInGb = 1073741824;
        /// <summary>
        /// Exclusive upper bound in IsNameLengthValid for the folder path plus the length of
        /// FileNamingHelper.Pattern.
        /// </summary>
        private const int MaxNameLength = 260;

        /// <summary>
        /// Returns the repository row as stored, without FillData, so Channels, Server and
        /// IsAccessible are not filled in here.
        /// </summary>
        public MarshalRecordFolder GetByGuidTopData(Guid recordFolderGuid)
        {
            return _repository.GetByGuid(recordFolderGuid);
        }

        /// <summary>
        /// Returns null when the channel has no folder assigned. Otherwise returns the raw
        /// repository row, without FillData.
        /// </summary>
        public MarshalRecordFolder GetRecordFolder(Guid channelGuid)
        {
            MarshalChannel channel = _channelImp.Value.GetByGuid(channelGuid, true);
            if (channel.AssignedRecordFolderGuid != null)
            {
                return _repository.GetByGuid((Guid)channel.AssignedRecordFolderGuid);
            } return null;
        }

        /// <summary>
        /// Returns true as soon as any channel reports recording. An empty list gives false. The
        /// archive manager is resolved on every call.
        /// </summary>
        public bool IsFolderRecording(List<Guid> guidChannels)
        {
            IArchiveManager archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
            return guidChannels.Any(archiveManager.IsRecording);
        }

        public void Reserve(MarshalRecordFolder folder)
        {
            IArchiveManager archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
            archiveManager.Reserve(folder);
        }

        /// <summary>
        /// Deferred LINQ over Channels. The folder must have Channels filled, for example by
        /// FillData with children.
        /// </summary>
        public IEnumerable<Guid> GetChannelsGuids(MarshalRecordFolder folder)
        {
            return folder.Channels.Select(ch => ch.Guid);
        }

        /// <summary>
        /// Only fills an empty assignment. A channel already in another folder is left unchanged,
        /// and nothing is saved.
        /// </summary>
        public void SetChannelToRecordFolder(MarshalChannel mChannel, Guid mFolderGuid)
        {
            if (mChannel.AssignedRecordFolderGuid == null)
            {
                mChannel.AssignedRecordFolderGuid = mFolderGuid;
                mChannel.SetEdited();
                _channelImp.Value.Save(mChannel);
            }
        }

        /// <summary>
        /// The default folder of the current server, with Channels cut down to the client's allowed
        /// channels unless the client is an admin. The folder does not go through FillData, so
        /// Channels is filtered as the repository returned it.
        /// </summary>
        public MarshalRecordFolder GetDefaultRecordFolder()
        {
            MarshalRecordFolder defaultRecordFolder = DefaultRecordFolder();

            if (defaultRecordFolder == null)
                return null;

            // The client is found by the login taken from the request context. IsAdmin and
            // Channels both come from this user.
            MarshalUser client = _userImp.GetByLogin(ContextDataHelper.GetClientLogin());
            bool isClientAdmin = _userImp.IsAdmin(client.Guid);

            List<Guid> allowedChannels = client.Channels;

            // Without braces this if guards only the reassignment below, so admins get the
            // unfiltered list.
            if (!isClientAdmin)
            defaultRecordFolder.Channels =
                defaultRecordFolder.Channels.Where(ch => allowedChannels.Contains(ch.Guid)).ToList();
            return defaultRecordFolder;
        }

        /// <summary>
        /// Takes the first folder flagged IsDefault among the current server's folders, or null if
        /// there is none.
        /// </summary>
        private MarshalRecordFolder DefaultRecordFolder()
        {
            var currentServer = ServerNodeParameters.Instance.CurrentServer;

            return _repository
                .GetAllByServer(currentServer.Guid)
                .FirstOrDefault(x => x.IsDefault);
        }

        public Guid? GetDefaultRecordFolderGuid()
        {
            MarshalRecordFolder folder = DefaultRecordFolder();
            if (folder != null)
            {
                return folder.Guid;
            }
            return null;
        }

        /// <summary>
        /// Each folder gets FillData with children, so its Channels are reloaded and filtered for
        /// the current client.
        /// </summary>
        public List<MarshalRecordFolder> GetByArchiveSettingGuid(Guid archiveSettingGuid)
        {
            var res = _repository.GetByArchiveSettingGuid(archiveSettingGuid);
            foreach (var x in res)
            {
                FillData(x);
            }
            return res;
        }

        /// <summary>
        /// Uses two separate try blocks. The first stops at the first failed check, in this order:
        /// name length, duplicate, nested below, nesting above, free space, writability. Its
        /// message goes to Error. The second block always runs and reports existing content in
        /// Message, so a result can carry both.
        /// </summary>
        public MarshalCanCreateFolder CanCreate(MarshalRecordFolder mRecordFolder)
        {
            var res = new MarshalCanCreateFolder();
            try
            {
                if (!IsNameLengthValid(mRecordFolder.Path))
                {
                    throw new BusinessLogicException(TaskServerResources.RecordFolderImp_ExcessOfNameLength);
                }

                if (CheckDuplicateFolder(mRecordFolder))
                {
                    throw new BusinessLogicException(TaskServerResources.RecordFolderImp_FolderAlreadyAdded);
                }

                if (CheckFolderIsSubFolder(mRecordFolder))
                {
                    throw new BusinessLogicException(TaskServerResources.RecordFolderImp_FolderIsSubFolder);
                }

                if (CheckFolderIsParentFolder(mRecordFolder))
                {
                    throw new BusinessLogicException(TaskServerResources.RecordFolderImp_CheckFolderIsSubFolder);
                }

                if (mRecordFolder.Server.ServerId == ServerNodeParameters.Instance.CurrentServer.ServerId)
                {
                    // Free space is measured only when the folder is on this node. Example:
                    // MaxSize 10 GB and free space 8 GB give a message filled with 10 and 8.
                    var availableSpace = _folderBrowserImp.GetFreeSpaceOnDrive(mRecordFolder.Path);
                    if (mRecordFolder.MaxSize > availableSpace)
                    {
                        throw new BusinessLogicException(string.Format(TaskServerResources.RecordFolderImp_ArchiveMaxSizeOverflowAvalableSpace,
                            mRecordFolder.MaxSize / BytesInGb, availableSpace / BytesInGb));
                    }
                }

                if (!_folderBrowserImp.IsDirectoryWritable(mRecordFolder.Path))
                {
                    throw new BusinessLogicException(TaskServerResources.RecordFolderImp_NotEnoughPrivileges);
                }
            }
            catch (Exception err)
            {
                res.Error = err.Message;
            }
            try
            {
                // A non-empty folder always yields a Message. If its content is smaller than
                // MaxSize, the message says the folder is not empty. If the content is equal to or
                // larger than MaxSize, the message says it exceeds the quota. Both exceptions are
                // caught below.
                if (!_folderBrowserImp.IsFolderEmpty(mRecordFolder.Path))
                {
                    if (_folderBrowserImp.FolderSize(mRecordFolder.Path) < mRecordFolder.MaxSize)
                        throw new BusinessLogicException(TaskServerResources.RecordFolderImp_RecordFolderNotEmpty);
                    throw new BusinessLogicException(TaskServerResources.RecordFolderImp_RecordFolderSizeLargerThanQuota);
                }
            }
            catch (Exception err)
            {
                res.Message = err.Message;
            }
            return res;
        }

        /// <summary>
        /// FillData without children skips channel loading and permission filtering, but still
        /// fills ArchiveSettings, Server and IsAccessible.
        /// </summary>
        public List<MarshalRecordFolder> GetAllByServer(Guid serverGuid)
        {
            var res = _repository.GetAllByServer(serverGuid);
            foreach (var x in res)
            {
                FillData(x, false);
            }
            return res;
        }

        /// <summary>
        /// Checks the path on this machine's file system. Null or empty paths give false without
        /// touching the disk.
        /// </summary>
        public bool CheckAccessible(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            return Directory.Exists(path);
        }

        #region CRUD

        /// <summary>
        /// Marks the entity IsEdited when it differs from the stored row. UpdateChannelsInFolder
        /// relies on that flag.
        /// </summary>
        protected override void BeforeSave(MarshalRecordFolder mEntity)
        {
            UpdateFolderState(mEntity);
        }

        /// <summary>
        /// Steps run in order: check that Server and ArchiveSettingGuid are present, reserve space
        /// (with no old folder, so no unchanged-size shortcut), get or create archive settings,
        /// insert the row, assign channels, then log. A reservation failure throws before anything
        /// is written.
        /// </summary>
        protected override void AddEntityInternal(MarshalRecordFolder mEntity)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(mEntity.Server, "Server for record folder is null");
            ExceptionHelper.ThrowIfArgumentIsNull(mEntity.ArchiveSettingGuid, "ArchiveSettingGuid for record folder is null");

            // резервирование места на диске (если Server совпадает)
            ReserveArchiveSpace(mEntity, null);

            // создать настройки архива, если не существует
            var archiveSettingsImp = IoCServiceServer.Instance.Get<IArchiveSettingsImp>();
            // Settings are created first so their Guid can be written into the folder row before
            // _repository.Create.
            var arhiveSettings = archiveSettingsImp.CreateIfNotExist(mEntity.ArchiveSettingGuid, mEntity.Server.Guid, mEntity.ArchiveSettings);
            mEntity.ArchiveSettingGuid = arhiveSettings.Guid;
            mEntity.ArchiveSettings = arhiveSettings;

            // сохранение записи папки архива в базе
            _repository.Create(mEntity);
            // обновление каналов папки
            UpdateChannelsInFolder(mEntity);

            // The log gets the folder path and the quota in whole gigabytes, truncated.
            _systemLog.Value.AddLogRecord(DateTime.Now, SystemLogEventTypes.ArchiveAddRecordFolder, ContextDataHelper.GetClientLogin(), new[] { mEntity.Path, GetArchiveSpaceInGb(mEntity).ToString() });
        }

        /// <summary>
        /// The stored folder is read before _repository.Update, so both the quota comparison and
        /// the channel diff see the previous values. If reservation throws because a channel is
        /// recording, neither channels nor the row change.
        /// </summary>
        protected override void UpdateEntityInternal(MarshalRecordFolder mEntity)
        {
            // резервирование места на диске (если Server совпадает)
            var oldFolder = GetByGuid(mEntity.Guid);
            ReserveArchiveSpace(mEntity, oldFolder);

            // обновление каналов папки
            UpdateChannelsInFolder(mEntity, oldFolder);

            // обновление записи папки архива в базе
            _repository.Update(mEntity);
        }

        /// <summary>
        /// No old folder is passed, so UpdateChannelsInFolder loads the stored one itself. For an
        /// entity that is neither created nor edited, it clears the assignment of every stored
        /// channel. DeleteRecordFilesAsync returns at once, so file rows may still be removed after
        /// the folder row is deleted.
        /// </summary>
        protected override void RemoveEntityInternal(MarshalRecordFolder mEntity)
        {
            UpdateChannelsInFolder(mEntity);

            // удаление файлов в папке
            DeleteRecordFilesAsync(mEntity);

            // удаление записи папки
            _repository.Delete(mEntity);

            // если сервер папки записи совпадает с текущим
            if (mEntity.Server.Equals(ServerNodeParameters.Instance.CurrentServer))
            {
                // The directory on disk is removed only for folders on this node that are flagged
                // IsDeleteOnDisk and still exist.
                if (mEntity.IsDeleteOnDisk && Directory.Exists(mEntity.Path))
                {
                    GARVOLIX.Utils.Helpers.DriveHelper.DeleteDirectory(mEntity.Path);
                }
            }

            _systemLog.Value.AddLogRecord(DateTime.Now, SystemLogEventTypes.ArchiveDeleteRecordFolder, ContextDataHelper.GetClientLogin(), new[] { mEntity.Path, GetArchiveSpaceInGb(mEntity).ToString() });
        }

        /// <summary>
        /// With isLoadChild, Channels is rebuilt from ChannelGuids. Admins keep every channel, and
        /// other clients keep only those in their own Channels list.
        /// </summary>
        protected override void FillData(MarshalRecordFolder mEntity, bool isLoadChild = true)
        {
            if (isLoadChild)
            {
                MarshalUser client = _userImp.GetByLogin(ContextDataHelper.GetClientLogin());
                bool isClientAdmin = _userImp.IsAdmin(client.Guid);
                List<Guid> allowedChannels = client.Channels;

                List<MarshalChannel> allChannels = _channelImp.Value.GetAllByChannels(mEntity.ChannelGuids);
                mEntity.Channels = new List<MarshalChannel>();

                foreach (MarshalChannel mChannel in allChannels)
                {
                    if (isClientAdmin || allowedChannels.Contains(mChannel.Guid))
                    {
                        mEntity.Channels.Add(mChannel);
                    }
                }
            }

            // Settings already attached, for example by AddEntityInternal, are kept rather than
            // reloaded.
            if (mEntity.ArchiveSettings == null)
            {
                mEntity.ArchiveSettings = IoCServiceServer.Instance.Get<IArchiveSettingsRepository>().GetByGuid(mEntity.ArchiveSettingGuid);
            }

            // When Server is missing, it is taken from the archive settings. The settings' server
            // is first loaded by ConfigServerGuid if needed. Without settings, Server stays null.
            if (mEntity.Server == null)
            {
                if (mEntity.ArchiveSettings != null)
                {
                    if (mEntity.ArchiveSettings.Server == null)
                    {
                        mEntity.ArchiveSettings.Server =
                            IoCServiceServer.Instance.Get<IConfigServerRepository>()
                                .GetByGuid(mEntity.ArchiveSettings.ConfigServerGuid);
                    }
                    mEntity.Server = mEntity.ArchiveSettings.Server;
                }
            }

            // True only for folders on this node whose directory exists. See
            // CheckFolderAccessible.
            mEntity.IsAccessible = CheckFolderAccessible(mEntity);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Проверка изменения изменения состояния папки
        /// </summary>
        /// <param name="mFolder"></param>
        private void UpdateFolderState(MarshalRecordFolder mFolder)
        {
            // New and deleted entities are skipped. For the rest, the stored row is read without
            // children and compared with the entity. IsEdited is only ever set to true here, never
            // cleared.
            if (mFolder.IsCreated || mFolder.IsDeleted)
            {
                return;
            }
            var folder = GetByGuid(mFolder.Guid, false);
            if (folder != null)
            {
                if (mFolder.Channels != null && folder.ChannelGuids != null && mFolder.Channels.Count != folder.ChannelGuids.Count)
                {
                    mFolder.IsEdited = true;
                }

                // With equal counts, the sets are compared both ways. Example: stored {A,B} and
                // incoming {A,C} are the same size, but {A,C} minus {A,B} leaves C, so the folder
                // is marked edited.
                if (mFolder.Channels != null && folder.ChannelGuids != null && mFolder.Channels.Count == folder.ChannelGuids.Count)
                {
                    if (mFolder.ChannelGuids.Except(folder.ChannelGuids).Any())
                    {
                        mFolder.IsEdited = true;
                    }

                    if (folder.ChannelGuids.Except(mFolder.ChannelGuids).Any())
                    {
                        mFolder.IsEdited = true;
                    }
                }

                // A channel list on the entity with none stored counts as a change.
                if (mFolder.Channels != null && folder.ChannelGuids == null)
                {
                    mFolder.IsEdited = true;
                }

                if (mFolder.MaxSize != folder.MaxSize)
                {
                    mFolder.IsEdited = true;
                }

                if (mFolder.IsDefault != folder.IsDefault)
                {
                    mFolder.IsEdited = true;
                }
            }
        }

#region ReserveArchiveSpace

        /** Резервирование места для архива */
        private void ReserveArchiveSpace(MarshalRecordFolder folder, MarshalRecordFolder oldFolder)
        {
            // An update that keeps MaxSize returns early. Folders on other nodes are never
            // reserved. A folder with any recording channel throws instead of reserving.
            if (oldFolder != null && oldFolder.MaxSize == folder.MaxSize)
            {
                return;
            }

            // только если сервер, на котором лежит квота, совпадает - резервируем место на диске
            if (!folder.Server.Equals(ServerNodeParameters.Instance.CurrentServer))
            {
                return;
            }

            if (IsFolderRecording(folder))
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.RecordFolderImp_ReserveArchiveSpaceIsRecording, folder.Path));
            }

            // Если операция update, то проверяем изменился ли размер, если да, вызываем reserve
            if (folder.IsCreated)
            {
                ReserveArchiveSpaceInternal(folder);
                AddEditQuotaSystemLogMessage(folder);
            }
            else
            {
                // For updates, space is reserved when the new quota is below the current content
                // size, or when it grows beyond the stored quota. Example: stored 100 GB, content
                // 40 GB. A new quota of 80 reserves nothing and logs nothing, 30 reserves because
                // 30 < 40, and 120 reserves because 120 > 100.
                long folderSize = _folderBrowserImp.FolderSize(folder.Path);

                if (GetArchiveSpace(folder) < folderSize)
                {
                    ReserveArchiveSpaceInternal(folder);
                    AddEditQuotaSystemLogMessage(folder);
                }
                else
                {
                    // If the stored row is missing, nothing is reserved and nothing is logged.
                    var oldQuota = _repository.GetByGuid(folder.Guid);
                    if (oldQuota != null)
                    {
                        if (GetArchiveSpace(folder) > oldQuota.MaxSize)
                        {
                            ReserveArchiveSpaceInternal(folder);
                            AddEditQuotaSystemLogMessage(folder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reserves only when free space plus the folder's current content is more than the quota.
        /// Example: 50 GB free, 20 GB used, quota 60 gives 70 &gt; 60, so it reserves. With quota
        /// 80 it silently does nothing, yet callers still log the quota change.
        /// </summary>
        private void ReserveArchiveSpaceInternal(MarshalRecordFolder folder)
        {
            long archiveSpace = _folderBrowserImp.GetFreeSpaceOnDrive(folder.Path);
                // доступное свободное пространство на диске
            if (archiveSpace + _folderBrowserImp.FolderSize(folder.Path) > GetArchiveSpace(folder))
            {
                folder.MaxSize = GetArchiveSpace(folder);
                Reserve(folder);
            }
        }

        /// <summary>
        /// Reads folder.Channels, so the entity must carry a channel list.
        /// </summary>
        private bool IsFolderRecording(MarshalRecordFolder folder)
        {
            var channelsGuids = folder.Channels.Select(cvm => cvm.Guid).ToList();
            return IsFolderRecording(channelsGuids);
        }

        private void AddEditQuotaSystemLogMessage(MarshalRecordFolder folder)
        {
            // The quota is logged twice: rounded to the nearest unit through
            // ConvertHelper.BytesToGigabytes, and truncated through GetArchiveSpaceInGb. The two
            // can differ by one, for example 6 and 5 for 5.6 GB.
            _systemLog.Value.AddLogRecord(DateTime.Now, SystemLogEventTypes.ArchiveEditRecordFolderQuota, ContextDataHelper.GetClientLogin(), new[] { folder.Path, ((long)Math.Round(ConvertHelper.BytesToGigabytes(folder.MaxSize))).ToString(), GetArchiveSpaceInGb(folder).ToString() });
        }

        /// <summary>
        /// The archive space is MaxSize itself. The size helpers all read it through this method.
        /// </summary>
        private long GetArchiveSpace(MarshalRecordFolder folder)
        {
            return folder.MaxSize;
        }

        private long GetArchiveSpaceInGb(MarshalRecordFolder folder)
        {
            return GetArchiveSpace(folder) / BytesInGb;
        }

        /// <summary>
        /// Runs on a task the caller does not wait for. File-index rows are removed in batches of
        /// 1000 until a batch deletes nothing.
        /// </summary>
        private void DeleteRecordFilesAsync(MarshalRecordFolder mEntity)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                string folderPath = mEntity.Path;
                // Adds a trailing backslash, so "D:\Rec" is passed to DeleteCommand as "D:\Rec\".
                if (!folderPath.EndsWith("\\"))
                {
                    folderPath += "\\";
                }

                int deletedRowsCount;
                do
                {
                    try
                    {
                        deletedRowsCount = _recordFileRepository.DeleteCommand(folderPath, 1000);
                    }
                    catch
                    {
                        // A failed batch ends the loop; remaining file entries are left in place.
                        deletedRowsCount = 0;
                    }
                } while (deletedRowsCount > 0);
            });
        }
#endregion

        #region Validation
        /// <summary>
        /// Walks up the ancestors of the candidate path and returns true when any existing folder
        /// on the same server is one of them. Example: existing D:\Rec and candidate D:\Rec\Cam1
        /// match at the first parent. Equal paths are not matched here. FullName comparison is
        /// exact and case-sensitive.
        /// </summary>
        private bool CheckFolderIsSubFolder(MarshalRecordFolder mEntity)
        {
            var list = _repository.GetAllByServer(mEntity.Server.Guid);
            foreach (var mRecordFolder in list)
            {
                var dir = new DirectoryInfo(mEntity.Path);
                var subDir = new DirectoryInfo(mRecordFolder.Path);
                while (dir.Parent != null)
                {
                    if (dir.Parent.FullName.Equals(subDir.FullName))
                    {
                        return true;
                    }
                    dir = dir.Parent;
                }
            }
            return false;
        }

        /// <summary>
        /// The mirror check walks up each existing folder's ancestors. Example: candidate D:\Rec
        /// and existing D:\Rec\Cam1 give true.
        /// </summary>
        private bool CheckFolderIsParentFolder(MarshalRecordFolder mEntity)
        {
            var list = _repository.GetAllByServer(mEntity.Server.Guid);
            foreach (var mRecordFolder in list)
            {
                var dir = new DirectoryInfo(mEntity.Path);
                var subDir = new DirectoryInfo(mRecordFolder.Path);
                while (subDir.Parent != null)
                {
                    if (subDir.Parent.FullName.Equals(dir.FullName))
                    {
                        return true;
                    }
                    subDir = subDir.Parent;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares raw Path strings exactly, so "D:\Rec" and "D:\Rec\" count as different folders.
        /// </summary>
        private bool CheckDuplicateFolder(MarshalRecordFolder mEntity)
        {
            var list = _repository.GetAllByServer(mEntity.Server.Guid);
            return list.Any(mRecordFolder => mRecordFolder.Path.Equals(mEntity.Path));
        }

        /// <summary>
        /// Folders on other nodes are reported as not accessible without any check.
        /// </summary>
        private bool CheckFolderAccessible(MarshalRecordFolder mEntity)
        {
            if (mEntity.Server.Equals(ServerNodeParameters.Instance.CurrentServer))
            {
                return CheckAccessible(mEntity.Path);
            }
            return false;
        }

        /// <summary>
        /// Example: with a 40-character pattern, the path must be at most 219 characters.
        /// </summary>
        private bool IsNameLengthValid(string path)
        {
            return ((path.Length + FileNamingHelper.Pattern.Length) < MaxNameLength);
        }

        #endregion

        /// <summary>
        /// A new folder assigns all its channels. An edited folder assigns channels not already
        /// pointing at it, then clears those dropped from the old list. An unedited folder clears
        /// every old channel, which is the path removal takes. If the old folder cannot be loaded,
        /// nothing changes.
        /// </summary>
        private void UpdateChannelsInFolder(MarshalRecordFolder mEntity, MarshalRecordFolder oldFolder = null)
        {
            if (mEntity.IsCreated)
            {
                foreach (MarshalChannel channel in mEntity.Channels)
                {
                    MarshalChannel mChannel = channel;
                    UpdateChannelInFolder(mChannel, mEntity.Guid);
                }
            }
            else
            {
                if (oldFolder == null)
                {
                    oldFolder = GetByGuid(mEntity.Guid);
                }

                if (oldFolder == null)
                {
                    return;
                }

                if (mEntity.IsEdited)
                {
                    foreach (MarshalChannel channel in mEntity.Channels)
                    {
                        MarshalChannel mChannel = channel;
                        
                        MarshalChannel oldChannel = _channelImp.Value.GetByGuid(mChannel.Guid, false);
                        if (oldChannel != null && (oldChannel.AssignedRecordFolderGuid == mEntity.Guid))
                            continue;

                        UpdateChannelInFolder(mChannel, mEntity.Guid);
                    }

                    List<Guid> editedGuids = mEntity.Channels.Select(mChannel => mChannel.Guid).ToList();
                    List<Guid> oldGuids = oldFolder.Channels.Select(mChannel => mChannel.Guid).ToList();

                    // Example: old {A,B} and new {B,C}. C was assigned above (B is skipped if
                    // already assigned), and A is cleared here. Channels that no longer exist are
                    // skipped.
                    IEnumerable<Guid> guidsToEjectFromFolder = oldGuids.Except(editedGuids);
                    foreach (Guid guid in guidsToEjectFromFolder)
                    {
                        var mChannel = _channelImp.Value.GetByGuid(guid, false);
                        if (mChannel == null)
                            continue;

                        UpdateChannelInFolder(mChannel, null);
                    }
                }
                else
                {
                    foreach (MarshalChannel channel in oldFolder.Channels)
                    {
                        MarshalChannel mChannel = channel;
                        UpdateChannelInFolder(mChannel, null);
                    }
                }
            }
        }

        /// <summary>
        /// The change is made on the object returned by Clone and saved, not on mChannel. A null or
        /// Guid.Empty folder Guid clears the assignment, and a null channel is ignored.
        /// </summary>
        public void UpdateChannelInFolder(MarshalChannel mChannel, Guid? folderGuid)
        {
            if (mChannel == null)
                return;

            var clonedChannel = mChannel.Clone();
            clonedChannel.AssignedRecordFolderGuid = (folderGuid.HasValue && folderGuid != Guid.Empty ? folderGuid : null);
            
            clonedChannel.SetEdited();
            _channelImp.Value.Save(clonedChannel);
        }
        #endregion
    }
}
