/*
 * Concrete package recording strategy. It adds nothing and passes its parameters straight to the
 * abstract base.
 */
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    internal class RecordingPackageStrategy : RecordingPackageAbstractStrategy
    {
        public RecordingPackageStrategy(RecordingPackageStrategyParams strategyParams) 
            : base(strategyParams)
        {
        }
    }
}
