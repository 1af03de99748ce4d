namespace GARVOLIX.Repository.Interfaces.Alarm
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;

    /// <summary>
    /// How alarm windows behave on new and finished events, kept as one settings record.
    /// </summary>
    public interface IAlarmWindowSettingsRepository
    {
        /// <summary>
        /// The stored settings, or null when none are stored yet.
        /// </summary>
        MarshalAlarmWindowSettings Load();

        void Save(MarshalAlarmWindowSettings data);

        Guid Guid { get; }
    }
}
