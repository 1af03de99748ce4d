/*
 * Manages the snapshot settings record for the current server. Get returns the stored record or,
 * if none exists, an unsaved default. That default holds three snapshots at one-second intervals
 * for the live, local archive and device archive cases. The per-type save methods first make sure
 * a record exists by saving those defaults through the inherited Save, then change one count or
 * interval in the repository. Add, update and remove go straight to the repository's Create,
 * Update and Delete.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings
{
    internal class SnapshotSettingsImp : BusinessLogicBaseImp<MarshalSnapshotSettings, ISnapshotSettingsRepository, IValidator<MarshalSnapshotSettings>>, ISnapshotSettingsImp, ISnapshotSettingsFacade
    {
        private readonly ISnapshotSettingsRepository _snapshotSettingsRepository = IoCServiceServer.Instance.Get<ISnapshotSettingsRepository>();
        private readonly ISystemLogImp _systemLog = IoCServiceServer.Instance.Get<ISystemLogImp>();

        public MarshalSnapshotSettings Get()
        {
            // A default built here is not stored; it reaches the caller with IsCreated set to
            // true.
            var data = _snapshotSettingsRepository.Get() ?? CreateSnapshotSettings();

            FillData(data);

            return data;
        }

        public void SaveSnapshotCount(MarshalSnapshotTypes type, int count)
        {
            // Если записи нет - создаем ее.
            if (_snapshotSettingsRepository.Get() == null)
            {
                CreateDefaultIfNeed();
            }

            // Runs after the default record exists, so only this type's count replaces the default
            // of 3.
            _snapshotSettingsRepository.SaveSnapshotCount(type, count);
        }

        public void SaveSnapshotInterval(MarshalSnapshotTypes type, int interval)
        {
            // Если записи нет - создаем ее.
            if (_snapshotSettingsRepository.Get() == null)
            {
                CreateDefaultIfNeed();
            }

            _snapshotSettingsRepository.SaveSnapshotInterval(type, interval);
        }

        /// <summary>
        /// Nothing is added, so Get returns the repository object as it is.
        /// </summary>
        protected override void FillData(MarshalSnapshotSettings mEntity, bool isLoadChild = true)
        {
            // Пока доп. заполнять нечего            
        }
        
        protected override void AddEntityInternal(MarshalSnapshotSettings mEntity)
        {
            _snapshotSettingsRepository.Create(mEntity);
        }

        protected override void UpdateEntityInternal(MarshalSnapshotSettings mEntity)
        {
            _snapshotSettingsRepository.Update(mEntity);
        }

        protected override void RemoveEntityInternal(MarshalSnapshotSettings mEntity)
        {
            _snapshotSettingsRepository.Delete(mEntity);
        }

        /// <summary>
        /// Создать новый <see cref="MarshalSnapshotSettings"/>.
        /// </summary>
        /// <returns> Созданный объект. </returns>
        private MarshalSnapshotSettings CreateSnapshotSettings()
        {
            var snapshotSettings = new MarshalSnapshotSettings(ServerNodeParameters.Instance.CurrentServer);
            // A new Guid on each call, so two defaults built separately have different identities.
            snapshotSettings.Guid = Guid.NewGuid();
            snapshotSettings.IsCreated = true;

            snapshotSettings.LiveSnapShotCount = 3;
            snapshotSettings.LiveSnapShotSecInterval = 1;
            
            snapshotSettings.LocalArchiveSnapShotCount = 3;
            snapshotSettings.LocalArchiveSnapShotSecInterval = 1;

            snapshotSettings.DeviceArchiveSnapShotCount = 3;
            snapshotSettings.DeviceArchiveSnapShotInterval = 1;
            return snapshotSettings;
        }

        /// <summary>
        /// Создать запись в БД с дефолтными значениями если ее нет.
        /// </summary>
        private void CreateDefaultIfNeed()
        {
            if (_snapshotSettingsRepository.Get() != null)
            {
                return;
            }

            // Saved through the inherited Save with IsCreated set to true and all counts 3,
            // intervals 1.
            Save(CreateSnapshotSettings());
        }
    }
}
