/*
 * Forwards every start, clean and dispose call unchanged to the single IArchiveCleanerStrategy
 * given to its constructor and adds no logic of its own. Which cleaning behaviour runs, such as
 * queueing folder requests or cleaning at once, depends only on the strategy instance passed in.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;

    internal class ArchiveCleanerManager : IArchiveCleanerManager, IDisposable
    {
        private readonly IArchiveCleanerStrategy _achiveCleanerStrategy;

        public ArchiveCleanerManager(IArchiveCleanerStrategy achiveCleanerStrategy)
        {
            _achiveCleanerStrategy = achiveCleanerStrategy;
        }

        public long StartSync(MarshalRecordFolder recordFolder, long size)
        {
            return _achiveCleanerStrategy.StartSync(recordFolder, size);
        }

        public void StartAsync(MarshalRecordFolder recordFolder, long size)
        {
            _achiveCleanerStrategy.StartAsync(recordFolder, size);
        }

        public void StartWithoutCalculateSpaceAsync(MarshalRecordFolder recordFolder, long size)
        {
            _achiveCleanerStrategy.StartWithoutCalculateSpaceAsync(recordFolder, size);
        }

        public void StartAsync(MarshalRecordFolder recordFolder, Guid channelGuid, long size)
        {
            _achiveCleanerStrategy.StartAsync(recordFolder, channelGuid, size);
        }

        public long Clean()
        {
            return _achiveCleanerStrategy.Clean();
        }

        public void CleanByRing()
        {
            _achiveCleanerStrategy.CleanByRing();
        }

        /// <summary>
        /// Disposal is passed through to the strategy, so the manager takes ownership of the
        /// instance it was given, and that strategy ends its life with this manager.
        /// </summary>
        public void Dispose()
        {
            _achiveCleanerStrategy.Dispose();
        }
    }
}
