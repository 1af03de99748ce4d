using System;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;
using GARVOLIX.Repository.Interfaces.Alarm;
using GARVOLIX.Repository.Settings;

namespace GARVOLIX.Repository.Alarm.Rules
{
    /// <summary>
    /// The alarm window settings, kept in the settings table under their own fixed Guid.
    /// </summary>
    public class AlarmWindowSettingsRepository : SettingsRepository<MarshalAlarmWindowSettings>, IAlarmWindowSettingsRepository
    {
        /// <summary>
        /// The settings-table record of the alarm window settings (next to the ones in EnumSettings).
        /// </summary>
        public static readonly Guid AlarmWindowSettingsGuid = new Guid("5b0e8a8e-2f64-4a3c-9d1e-6f1c2b7d3a03");

        protected override Guid Guid
        {
            get { return AlarmWindowSettingsGuid; }
        }

        Guid IAlarmWindowSettingsRepository.Guid
        {
            get { return Guid; }
        }

        public MarshalAlarmWindowSettings Load()
        {
            return GetByGuid(Guid);
        }

        protected override void BeforeRemove(SETTINGS dbEntity)
        {
        }
    }
}
