/*
 * Turns each device record of the pack into one unstarted export task. Its pipeline is built for
 * the record's channel and time span and is fed the remote file followed by a completion command.
 * Progress from each pipeline is forwarded to this exporter until its task ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters.Base;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters
{
    /// <summary>
    /// Exports the chosen device records: each record is downloaded from its device and goes
    /// through its own pipeline, which spans the record's own interval.
    /// </summary>
    internal class SimpleDeviceArchiveExporter : ExporterBase<MarshalDevicePackInfo>
    {
        public SimpleDeviceArchiveExporter(MarshalDevicePackInfo marshalDevicePackInfo)
        {
            InputPack = marshalDevicePackInfo;
            PipelineBuilder = new SimpleDevicePipilineBuilder();
        }

        protected override List<Task<IExportStepOutput>> CreateExportTasks(CancellationToken cancellationToken, out int inputLength)
        {
            // A null record list is treated as empty, and an empty pack throws
            // PackingNotFoundException before any pipeline is built.
            var records = InputPack.Records ?? new List<MarshalObjects.Marshal.Archive.MarshalDeviceRecord>();
            if (records.Count == 0)
            {
                throw new PackingNotFoundException();
            }

            var exportTasks = new List<Task<IExportStepOutput>>();
            foreach (var record in records)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var inputFiles = new List<IExportElement>
                    {
                        new ExportRemoteFile(record, false),
                        new ExportCompleteCommand()
                    };
                // The pipeline is built for the channel the remote file gives as its source, so
                // the ExportRemoteFile has to be created before the pipeline.
                var exportFile = (ExportRemoteFile)inputFiles[0];
                var channelPipe = PipelineBuilder.BuildPipeline(exportFile.SourceChannel, record.StartTime, record.EndTime);
                channelPipe.StepProgress += pipe_StepProgress;

                // As in the other exporters, the task is returned cold for the caller to start,
                // and the continuation detaches the progress handler once the task ends in any
                // state.
                var task = new Task<IExportStepOutput>(() => channelPipe.Run(new ExportStepInput(inputFiles), cancellationToken), cancellationToken);
                task.ContinueWith(t => channelPipe.StepProgress -= pipe_StepProgress);
                exportTasks.Add(task);
            }

            // There is one input per record. The count is set after the loop, so a cancellation
            // thrown inside the loop exits before it is set.
            inputLength = records.Count;
            return exportTasks;
        }

        private void pipe_StepProgress(object sender, ExportStepProgressEventArgs e)
        {
            RaiseStepProgress(e);
        }
    }
}
