/*
 * Declares a lookup that returns a recording strategy for given parameters; the strategy type
 * string defaults to null.
 */
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces
{
    interface IRecordingPackageStrategyContext
    {
        IRecordingPackageStrategy GetStrategy(RecordingPackageStrategyParams strategyParams, string recordingStrategyType = null);
    }
}
