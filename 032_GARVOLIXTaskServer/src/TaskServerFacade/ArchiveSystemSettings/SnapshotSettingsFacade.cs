/*
 * Forwards snapshot settings calls to the ISnapshotSettingsImp taken from the IoC container when
 * the facade is constructed. These calls read the settings, save them and return the Guid from
 * that save, or save the count or interval for a single snapshot type.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.ArchiveSystemSettings
{
    /// <summary>
    /// Настрйоки для "Системные настройки - Архив - Снимки"
    /// </summary>
    public class SnapshotSettingsFacade : ISnapshotSettingsFacade
    {
        private readonly IArchiveSettingsImp _archiveSettingsImp =
            IoCServiceServer.Instance.Get<IArchiveSettingsImp>();
        private readonly ISnapshotSettingsImp _snapshotSettingsImp =
            IoCServiceServer.Instance.Get<ISnapshotSettingsImp>();        

        public MarshalSnapshotSettings Get()
        {
            return _snapshotSettingsImp.Get();
        }

        /// <summary>
        /// The returned Guid is whatever the implementation's Save produces; nothing is added here.
        /// </summary>
        public Guid Save(MarshalSnapshotSettings settings)
        {
            return _snapshotSettingsImp.Save(settings);
        }

        /// <summary>
        /// No range check happens here: a zero or negative count is passed on unchanged for the
        /// given type.
        /// </summary>
        public void SaveSnapshotCount(MarshalSnapshotTypes type, int count)
        {
            _snapshotSettingsImp.SaveSnapshotCount(type, count);
        }

        /// <summary>
        /// Same pass-through as the count, but for the interval of one snapshot type.
        /// </summary>
        public void SaveSnapshotInterval(MarshalSnapshotTypes type, int interval)
        {
            _snapshotSettingsImp.SaveSnapshotInterval(type, interval);
        }
    }
}
