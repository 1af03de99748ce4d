/*
 * Builds the export tasks for a local fragment pack. Every channel in the pack is resolved and its
 * record files and fragments are collected. Each fragment then gets a pipeline fed with the
 * overlapping files, cut to the fragment's bounds, followed by a completion command. The tasks are
 * returned unstarted and forward their pipeline's step progress to this exporter until they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters.Base;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.RecordFiles.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters
{
    /// <summary>
    /// Fragment export from the server's own record files. Each fragment of a channel gets its
    /// own pipeline, fed with the record files of the fragment, each cut to the fragment.
    /// </summary>
    internal class FragmentLocalArchiveExporter : FragmentExporterBase<MarshalRecordFile>
    {
        private readonly IRecordFilesImp _recordFilesImp = IoCServiceServer.Instance.Get<IRecordFilesImp>();

        public FragmentLocalArchiveExporter(MarshalLocalPackInfoFragments marshalLocalPackInfo)
        {
            InputPack = marshalLocalPackInfo;
            PipelineBuilder = new FragmentLocalPipelineBuilder();
        }

        protected override List<Task<IExportStepOutput>> CreateExportTasks(CancellationToken cancellationToken, out int inputLength)
        {
            inputLength = 0;
            var exportTasks = new List<Task<IExportStepOutput>>();

            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            var channels = InputPack.ChannelGuids.Select(systemPerimeter.GetChannel).ToList();

            Dictionary<Guid, List<MarshalRecordFile>> recordFiles;
            Dictionary<Guid, List<MarshalPackFragment>> fragments;
            CheckFilesAndFragments(channels, out recordFiles, out fragments);

            foreach (var channel in channels)
            {
                // A channel with no entry in either dictionary gets no task at all.
                if (!recordFiles.ContainsKey(channel.Guid) || !fragments.ContainsKey(channel.Guid)) { continue; }

                foreach (var fragment in fragments[channel.Guid])
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var inputFiles = new List<IExportElement>();
                    // Overlap is strict: a file that ends exactly at the fragment start, or begins
                    // exactly at its end, is left out. The remaining files are fed in start order.
                    foreach (var file in recordFiles[channel.Guid]
                                 .Where(f => f.StartRecord < fragment.DateEnd && f.StopRecord.Value > fragment.DateStart)
                                 .OrderBy(f => f.StartRecord))
                    {
                        // Cuts are offsets from the file's start. For a file from 10:00 to 10:10
                        // and a fragment from 10:03 to 10:20, cutFrom is 3 minutes and cutTo is
                        // 10:10 minus 10:00, or 10 minutes, so the file is kept from minute 3 to
                        // its end.
                        var cutFrom = fragment.DateStart > file.StartRecord ? fragment.DateStart - file.StartRecord : TimeSpan.Zero;
                        var cutTo = (fragment.DateEnd < file.StopRecord.Value ? fragment.DateEnd : file.StopRecord.Value) - file.StartRecord;
                        inputFiles.Add(new ExportFile(file, true, cutFrom, cutTo));
                    }

                    // inputLength counts files only, summed over all fragments, and the completion
                    // command added next is not counted. A fragment with no overlapping file still
                    // gets a pipeline fed only that command.
                    inputLength += inputFiles.Count;
                    inputFiles.Add(new ExportCompleteCommand());

                    var channelPipe = PipelineBuilder.BuildPipeline(channel, fragment.DateStart, fragment.DateEnd);
                    channelPipe.StepProgress += pipe_StepProgress;

                    // The task is created cold, and starting it is left to the caller of
                    // CreateExportTasks. The same token cancels it before it starts and is also
                    // passed into the run.
                    var task = new Task<IExportStepOutput>(() => channelPipe.Run(new ExportStepInput(inputFiles), cancellationToken), cancellationToken);
                    // The continuation runs once the task ends, whether it succeeds, fails or is
                    // cancelled, and detaches the progress handler from the pipeline.
                    task.ContinueWith(t => channelPipe.StepProgress -= pipe_StepProgress);
                    exportTasks.Add(task);
                }
            }

            return exportTasks;
        }

        /// <summary>
        /// Record files with a stop time that overlap a fragment, each once.
        /// </summary>
        protected override List<MarshalRecordFile> GetRecordFiles(Guid guidChannel, List<MarshalPackFragment> fragments)
        {
            var files = new List<MarshalRecordFile>();
            foreach (var fragment in fragments)
            {
                foreach (var file in _recordFilesImp.GetRecordFilesInInterval(guidChannel, fragment.DateStart, fragment.DateEnd))
                {
                    // A file still recording has no stop time and is skipped. A file overlapping
                    // two fragments comes back from both queries but is added only once, matched
                    // by Guid; for example, fragments 10:00-10:05 and 10:04-10:10 over one file
                    // give one entry.
                    if (file.StopRecord.HasValue && files.All(f => f.Guid != file.Guid))
                    {
                        files.Add(file);
                    }
                }
            }
            return files;
        }

        private void pipe_StepProgress(object sender, ExportStepProgressEventArgs e)
        {
            RaiseStepProgress(e);
        }
    }
}
