namespace GARVOLIX.Repository.Interfaces.ArchiveSystemSettings
{
    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.Repository.Interfaces.Utils;

    /// <summary>
    /// The snapshot settings of the server: one record with a count and an interval for each
    /// snapshot source.
    /// </summary>
    public interface ISnapshotSettingsRepository : IRepository<MarshalSnapshotSettings>
    {
        /// <summary>
        /// The stored settings, or null when none are stored yet.
        /// </summary>
        MarshalSnapshotSettings Get();

        void SaveSnapshotCount(MarshalSnapshotTypes type, int count);

        void SaveSnapshotInterval(MarshalSnapshotTypes type, int interval);
    }
}
