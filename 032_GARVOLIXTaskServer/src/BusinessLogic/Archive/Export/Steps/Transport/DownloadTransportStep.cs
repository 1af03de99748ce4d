/*
 * Downloads one remote record from its device into a temporary raw file, with up to three
 * attempts. The vendor factory from the IoC container starts the device export for the record's
 * channel and time span. While that runs, a DownloadObserver forwards its progress to
 * RaiseProgress. Success adds an ExportFile for the downloaded file. A failure deletes the partial
 * file and waits before retrying, and exceptions are logged, not rethrown, so a failed download
 * leaves the output unchanged.
 */
using System;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.FFmpeg;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport
{

    class DownloadTransportStep : TransportStepBase
    {
        /// <summary>
        /// If all 3 attempts fail, the step sleeps 3 s after each, about 9 s of waiting in total,
        /// and ends with no output.
        /// </summary>
        private const int MaxRetries = 3;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DownloadTransportStep"/>. 
        /// </summary>
        public DownloadTransportStep()
            : base(false, ".raw")
        {
        }

        public override ExportStage StepDescription
        {
            get
            {
                return ExportStage.Downloading;
            }
        }

        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            ExportLogger.Debug(Core.Resource.DownloadObserver_DownloadRecord);

            // Any other input kind throws before the try block, so this exception propagates
            // instead of being logged.
            var fileIn = CurrentInput[0] as ExportRemoteFile;
            if (fileIn == null)
            {
                throw new InvalidOperationException(Core.Resource.DownloadObserver_InvalidInputElement);
            }

            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                var observer = new DownloadObserver();
                observer.OnDownloadProgress += OnDownloadProgress;
                // The same temp path is reused for every attempt, which is why a failed attempt
                // deletes it before the next one.
                string destFile = GetTempFileName();
                var factory = IoCServiceServer.Instance.Get<IVendorFactory>();
                try
                {
                    int i = 1;
                    do
                    {
                        ExportLogger.Debug(Core.Resource.DownloadObserver_Attempt, i);

                        var info = fileIn.SourceChannel.CoupledDevice
                            .ToStartDeviceExportRecordInfo(destFile,
                            fileIn.SourceChannel.ChannelNumber,
                            fileIn.Record.StartTime,
                            fileIn.Record.EndTime);


                        // Blocks on the async start; a faulted task throws AggregateException
                        // here, which the catch logs and swallows, ending all remaining attempts.
                        StartDeviceExportRecordResult result =
                           factory.DeviceExportRecordStartAsync(fileIn.SourceChannel.CoupledDevice.VendorId,info, observer, cts).Result;

                        if (result.ExecuteResult.IsSuccess)
                        {
                            currentOutput.OutputData.Add(new ExportFile(fileIn, destFile, true));
                            ExportLogger.Debug(Core.Resource.DownloadObserver_DownloadCompletedSuccessfully);
                            break;
                        }
                        else
                        {
                            ExportLogger.Error(Core.Resource.DownloadObserver_DownloadingEntryFailed);
                            DeleteFile(destFile);
                            // ожидание 3с
                            Thread.Sleep(3000);
                        }
                        // The loop also stops once the token is cancelled, but a sleep already
                        // under way runs its full 3 s first.
                        i++;
                    }
                    while (i <= MaxRetries && !token.IsCancellationRequested);
                }
                catch (Exception e)
                {
                    ExportLogger.Error(Core.Resource.DownloadObserver_DownloadRecordingInterruptedException, e.Message, e.StackTrace);
                }
                finally
                {
                    // The handler is removed on every path, so the observer no longer calls into
                    // this step after the download ends.
                    observer.OnDownloadProgress -= OnDownloadProgress;
                    cts.Dispose();
                }
            }
            return currentOutput;
        }


        private void OnDownloadProgress(object sender, ArchivePackBuilder.ArhiveEventArgs.DownloadProgressUpdatedEventArgs downloadProgressUpdatedEventArgs)
        {
            // Progress arrives as uint and is cast to int for RaiseProgress.
            RaiseProgress((int)downloadProgressUpdatedEventArgs.Progress);
        }
    }
}
