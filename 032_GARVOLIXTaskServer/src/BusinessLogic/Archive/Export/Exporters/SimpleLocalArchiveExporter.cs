/*
 * Builds one unstarted export task per archive event of the pack. The event's record files are
 * looked up for its interval, cut to it and fed to a pipeline built for the event's channel and
 * span, followed by a completion command. Events with no usable file are dropped, and a pack that
 * yields no task at all throws PackingNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters.Base;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.RecordFiles.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters
{
    /// <summary>
    /// Exports archive events from the server's own record files: one pipeline per event, fed
    /// with the event's record files, each cut to the part inside the event.
    /// </summary>
    internal class SimpleLocalArchiveExporter : ExporterBase<MarshalLocalPackInfo>
    {
        private readonly IRecordFilesImp _recordFilesImp = IoCServiceServer.Instance.Get<IRecordFilesImp>();

        public SimpleLocalArchiveExporter(MarshalLocalPackInfo marshalLocalPackInfo)
        {
            InputPack = marshalLocalPackInfo;
            PipelineBuilder = new SimpleLocalPipelineBuilder();
        }

        protected override List<Task<IExportStepOutput>> CreateExportTasks(CancellationToken cancellationToken, out int inputLength)
        {
            inputLength = 0;
            var exportTasks = new List<Task<IExportStepOutput>>();
            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();

            // A null event list is treated as empty, which ends in the PackingNotFoundException
            // below.
            foreach (var archiveEvent in InputPack.ArchiveEvents ?? new List<MarshalArchiveEvent>())
            {
                cancellationToken.ThrowIfCancellationRequested();

                // An event still recording is exported up to now.
                var eventEnd = archiveEvent.StopTime ?? DateTime.Now;
                // eventEnd is fixed once per event, so the file query, the cuts and the pipeline
                // all use the same end, even for an event that is still recording.
                var recordFiles = _recordFilesImp.GetRecordFilesInInterval(archiveEvent.ChannelGuid, archiveEvent.StartTime, eventEnd);
                ExportLogger.Debug(Resource.SimpleLocalArchiveExporter_ListRecordFileEvents);

                var inputFiles = new List<IExportElement>();
                // Files still being recorded have no stop time and are left out; the rest are fed
                // in start order.
                foreach (var recordFile in recordFiles.Where(f => f.StopRecord.HasValue).OrderBy(f => f.StartRecord))
                {
                    // Offsets are measured from the file start. For an event from 10:05 to 10:12
                    // and a file from 10:00 to 10:10, cutFrom is 5 minutes and cutTo is 10
                    // minutes. The next file, 10:10 to 10:20, gets cutFrom 0 and cutTo 2 minutes.
                    var cutFrom = archiveEvent.StartTime > recordFile.StartRecord
                        ? archiveEvent.StartTime - recordFile.StartRecord
                        : TimeSpan.Zero;
                    var cutTo = (eventEnd < recordFile.StopRecord.Value ? eventEnd : recordFile.StopRecord.Value) - recordFile.StartRecord;
                    inputFiles.Add(new ExportFile(recordFile, true, cutFrom, cutTo));
                }

                // An event left with no files gets no pipeline and adds nothing to inputLength.
                if (inputFiles.Count == 0)
                {
                    continue;
                }

                // inputLength counts files across all events; the completion command is not
                // counted.
                inputLength += inputFiles.Count;
                inputFiles.Add(new ExportCompleteCommand());

                var channel = systemPerimeter.GetChannel(archiveEvent.ChannelGuid);
                var channelPipe = PipelineBuilder.BuildPipeline(channel, archiveEvent.StartTime, eventEnd);
                channelPipe.StepProgress += pipe_StepProgress;

                // The task is returned unstarted, and the continuation detaches the progress
                // handler however the task ends.
                var task = new Task<IExportStepOutput>(() => channelPipe.Run(new ExportStepInput(inputFiles), cancellationToken), cancellationToken);
                task.ContinueWith(t => channelPipe.StepProgress -= pipe_StepProgress);
                exportTasks.Add(task);
            }

            if (exportTasks.Count == 0)
            {
                ExportLogger.Debug(Resource.SimpleLocalArchiveExporter_NoneEventPackagesHaveBeenDiscarded);
                throw new PackingNotFoundException();
            }

            return exportTasks;
        }

        private void pipe_StepProgress(object sender, ExportStepProgressEventArgs e)
        {
            RaiseStepProgress(e);
        }
    }
}
