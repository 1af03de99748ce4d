/*
 * Chooses the recording strategy for a channel from a type name, using the server's configured
 * name when none is given. "Auto" picks RTSP when the device has RTSP enabled and SDK otherwise.
 * The two class names pick their own class, and any other name gives the RTSP strategy.
 */
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    internal class RecordingPackageStrategyContext : IRecordingPackageStrategyContext
    {
        public IRecordingPackageStrategy GetStrategy(RecordingPackageStrategyParams strategyParams,
            string recordingStrategyType = null)
        {
            if (string.IsNullOrEmpty(recordingStrategyType))
            {
                recordingStrategyType = ServerNodeParameters.Instance.ServerParameters.
                    RecordService_CurrentRecordingStrategyType;
            }

            // The null test applies only when the configured value itself is null.
            if (recordingStrategyType == "Auto" || recordingStrategyType == null)
            {
                if (strategyParams.Channel.CoupledDevice.RtspEnabled)
                    return new RecordingPackageRtsp(strategyParams);

                return new RecordingPackageSdk(strategyParams);
            }

            if (recordingStrategyType == typeof(RecordingPackageSdk).Name)
                return new RecordingPackageSdk(strategyParams);
            if (recordingStrategyType == typeof(RecordingPackageRtsp).Name)
                return new RecordingPackageRtsp(strategyParams);

            // Unrecognized names, for example a misspelled class name, fall back to RTSP.
            return new RecordingPackageRtsp(strategyParams);
        }
    }
}
