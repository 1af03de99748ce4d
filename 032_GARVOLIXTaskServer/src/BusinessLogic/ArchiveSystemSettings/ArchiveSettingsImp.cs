/*
 * Keeps one archive settings record per configuration server, together with its record folders. It
 * builds on a generic business logic base that supplies the repository, Save, and the add, update
 * and remove hooks overridden here. Reads go through FillData, which attaches the server, reloads
 * the folders from storage and lists the server's channels that have no record folder. Writes save
 * the settings and each folder, with every folder pointed back at its settings. Adds and updates
 * then raise an ArchiveSettingsChanged event for the current server.
 */
#region Using Directives

using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Interface.Interfaces;

#endregion

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings
{
    internal class ArchiveSettingsImp : BusinessLogicBaseImp<MarshalArchiveSettings, IArchiveSettingsRepository, IValidator<MarshalArchiveSettings>>, IArchiveSettingsImp, IArchiveSettingsFacade
    {
        #region Fields

        private readonly IConfigServerImp _configServerImp = IoCServiceServer.Instance.Get<IConfigServerImp>();
        private readonly IRecordFolderImp _recordFolderImp = IoCServiceServer.Instance.Get<IRecordFolderImp>();
        /// <summary>
        /// The channel logic is wrapped in Lazy, so it is resolved from the container on the first
        /// FillData that loads children, not when this instance is built.
        /// </summary>
        private readonly Lazy<IChannelImp> _channelImp = new Lazy<IChannelImp>(IoCServiceServer.Instance.Get<IChannelImp>);

        #endregion
        #region Methods

        #region IArchiveSettingsImp Members

        /// <summary>
        /// Uses the settings of the server this node runs as.
        /// </summary>
        public MarshalArchiveSettings Get()
        {
            var mConfigServer = ServerNodeParameters.Instance.CurrentServer;
            return GetOrCreate(mConfigServer.Guid);
        }

        /// <summary>
        /// Unlike GetOrCreate, this returns null when nothing is stored for the server.
        /// </summary>
        public MarshalArchiveSettings GetForServer(Guid configServerGuid)
        {
            var mEntity = _repository.Get(configServerGuid);
            if (mEntity == null) return null;
            FillData(mEntity);
            return mEntity;
        }

        /// <summary>
        /// When nothing is stored, default settings are built for the server but not saved here.
        /// The entity comes back with IsCreated set and a fresh Guid.
        /// </summary>
        public MarshalArchiveSettings GetOrCreate(Guid configServerGuid)
        {
            var mEntity = _repository.Get(configServerGuid);
            if (mEntity == null)
            {
                var mConfigServer = _configServerImp.GetByGuid(configServerGuid);
                mEntity = CreateArchiveSettings(mConfigServer);
            }

            FillData(mEntity);

            return mEntity;
        }

        public MarshalArchiveSettings CreateIfNotExist(Guid guidArchiveSettings, Guid guidConfigServer, MarshalArchiveSettings mEntity)
        {
            // When settings already exist, nothing is saved: the passed entity comes back, or the
            // stored settings when none was passed (a folder saved with its settings' Guid alone).
            if (_repository.IsExist(guidArchiveSettings))
            {
                return mEntity ?? _repository.GetByGuid(guidArchiveSettings);
            }

            // No entity was passed, so defaults are built for the given server, with the caller's
            // settings Guid in place of the new one CreateArchiveSettings assigns.
            if (mEntity == null)
            {
                var configServer = _configServerImp.GetByGuid(guidConfigServer);
                mEntity = CreateArchiveSettings(configServer);
                mEntity.Guid = guidArchiveSettings;
            }

            // Edited flags are cleared and the created flag is set, so the entity reaches Save
            // marked as new rather than changed.
            mEntity.ResetEdited();
            mEntity.SetCreated();

            Save(mEntity);

            return mEntity;
        }
        #endregion

        /// <summary>
        /// The settings record is created before the folders are saved. Each folder first gets the
        /// settings' Guid and a back reference.
        /// </summary>
        protected override void AddEntityInternal(MarshalArchiveSettings mEntity)
        {
            _repository.Create(mEntity);
            foreach (var rf in mEntity.RecordFolders)
            {
                rf.ArchiveSettingGuid = mEntity.Guid;
                rf.ArchiveSettings = mEntity;
                _recordFolderImp.Save(rf);
            }

            RaiseArchiveSettingsChanged();
        }

        /// <summary>
        /// UpdateDefaultFolder must run before the folders are saved: it compares the stored
        /// folders with the incoming ones, and after saving the stored state would already match.
        /// Folders are saved before the settings record itself is updated.
        /// </summary>
        protected override void UpdateEntityInternal(MarshalArchiveSettings mEntity)
        {
            UpdateDefaultFolder(mEntity);

            foreach (var rf in mEntity.RecordFolders)
            {
                rf.ArchiveSettingGuid = mEntity.Guid;
                rf.ArchiveSettings = mEntity;
                _recordFolderImp.Save(rf);
            }

            _repository.Update(mEntity);

            RaiseArchiveSettingsChanged();
        }

        /// <summary>
        /// Each folder is marked deleted and saved through the folder logic before the settings
        /// record is deleted. No change event is raised on this path.
        /// </summary>
        protected override void RemoveEntityInternal(MarshalArchiveSettings mEntity)
        {
            foreach (var rf in mEntity.RecordFolders)
            {
                rf.SetDeleted();                
                _recordFolderImp.Save(rf);
            }
                
            _repository.Delete(mEntity);
        }

        /// <summary>
        /// The server is loaded only when missing. With isLoadChild false the method stops there.
        /// Otherwise the folders are always reloaded from storage, replacing any list already on
        /// the entity, and DetachedChannels gets the same server's channels that have no record
        /// folder.
        /// </summary>
        protected override void FillData(MarshalArchiveSettings mEntity, bool isLoadChild = true)
        {
            if (mEntity.Server == null)
            {
                mEntity.Server = _configServerImp.GetByGuid(mEntity.ConfigServerGuid);
            }

            if (!isLoadChild)
            {
                return;
            }

            mEntity.RecordFolders = _recordFolderImp.GetByArchiveSettingGuid(mEntity.Guid);
            mEntity.RecordFolders.ForEach(rf => rf.ArchiveSettings = mEntity);
            mEntity.DetachedChannels = _channelImp.Value.GetAllWithoutRecordFolder(mEntity.ConfigServerGuid);
        }

        /// <summary>
        /// Marks folders whose default flag changes as edited, so the folder saves in
        /// UpdateEntityInternal write them. Example: the stored default is folder A and the
        /// incoming default is folder B, so B and, if still in the incoming list, A are marked
        /// edited. If A stays the default, nothing is marked.
        /// </summary>
        private void UpdateDefaultFolder(MarshalArchiveSettings mEntity)
        {
            // Какую папку назначили дефолтной.
            var archiveEventGuid = mEntity.Guid;
            var recordFoldersFromDb = _recordFolderImp.GetByArchiveSettingGuid(archiveEventGuid);
            var oldDefaultRecordFolder = recordFoldersFromDb.FirstOrDefault(rf => rf.IsDefault == true);
            var newDefaultRecordFolder = mEntity.RecordFolders.FirstOrDefault(rf => rf.IsDefault == true);

            if (oldDefaultRecordFolder == null) // до этого не было ни одной папки с дефолтным значением
            {
                if (newDefaultRecordFolder != null) // теперь одна из папок имеет дефолтное значение
                {
                    newDefaultRecordFolder.SetEdited();
                }
                return;
            }

            if (newDefaultRecordFolder != null && oldDefaultRecordFolder.Guid != newDefaultRecordFolder.Guid)
            {
                // Старую дефолтную папку снова ставим недефолтной
                var oldDefaultFolderToUpdate = mEntity.RecordFolders.FirstOrDefault(rf => rf.Guid == oldDefaultRecordFolder.Guid);
                if (oldDefaultFolderToUpdate != null)
                {
                    oldDefaultFolderToUpdate.SetEdited();
                }
                newDefaultRecordFolder.SetEdited();
            }

            if (oldDefaultRecordFolder != null && newDefaultRecordFolder == null) // не осталось ни одно дефолтной
            {
                var oldDefaultFolderToUpdate = mEntity.RecordFolders.FirstOrDefault(rf => rf.Guid == oldDefaultRecordFolder.Guid);
                if (oldDefaultFolderToUpdate != null)
                {
                    oldDefaultFolderToUpdate.SetEdited();
                }
            }
        }

        private void RaiseArchiveSettingsChanged()
        {
            // The event carries the ServerId of the server this node runs as, whichever server the
            // saved settings belong to.
            var data = new ArchiveSettingsChanged(ServerNodeParameters.Instance.CurrentServer.ServerId);
            EventHolder.Instance.RaiseEvent(data);
        }

        /// <summary>
        /// Builds unsaved default settings with a new Guid, a 30-day FileStoreDaysLimit and the
        /// given server attached. Record folders are not set here.
        /// </summary>
        private MarshalArchiveSettings CreateArchiveSettings(MarshalConfigServer mConfigServer)
        {
            var mEntity = new MarshalArchiveSettings
                              {
                                  IsCreated = true,
                                  Guid = Guid.NewGuid(),
                                  ConfigServerGuid = mConfigServer.Guid,
                                  Server = mConfigServer,
                                  FileStoreDaysLimit = 30
                              };
            return mEntity;
        }

        #endregion
    }
}
