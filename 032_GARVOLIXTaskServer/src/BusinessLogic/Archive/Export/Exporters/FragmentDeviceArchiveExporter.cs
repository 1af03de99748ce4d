/*
 * Builds the export tasks for a fragment-based archive export. It resolves the requested channels,
 * gets each channel's record files and fragments, and turns each fragment into a
 * MarshalDeviceRecord that is fed into a pipeline from FragmentDevicePipelineBuilder. In OneFile
 * mode all fragments of a channel share one pipeline. The tasks are built with the Task
 * constructor, so they are returned unstarted. Each pipeline's progress events are forwarded
 * through RaiseStepProgress until its task completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters.Base;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters
{
    /// <summary>
    /// Класс, ответственный за экспорт фрагментной выгрузки архива
    /// </summary>
    internal class FragmentDeviceArchiveExporter : FragmentExporterBase<MarshalDeviceRecord>
    {
        /// <summary>
        /// Применик доступа к данным каналов
        /// </summary>
        private readonly IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
        
        /// <summary>
        /// Конструктор экспортера
        /// </summary>
        /// <param name="marshalDevicePackInfo">Данные фрагментной выгрузки</param>
        public FragmentDeviceArchiveExporter(MarshalDevicePackInfoFragments marshalDevicePackInfo)
        {
            // CreateExportTasks reads both properties, so they must be set here before any export
            // task is created.
            InputPack = marshalDevicePackInfo;
            PipelineBuilder = new FragmentDevicePipelineBuilder();
        }

        /// <summary>
        /// Создать задачи по экспорту
        /// </summary>
        /// <param name="cancellationToken">Токен</param>
        /// <param name="inputLength">Количество входных элементов</param>
        /// <returns>Задачи по экспорту</returns>
        protected override List<Task<IExportStepOutput>> CreateExportTasks(CancellationToken cancellationToken, out int inputLength)
        {
            // The out value is overwritten for every channel that is not skipped, so after the
            // loop it holds the count of the last processed channel only.
            inputLength = 0;
            var exportTasks = new List<Task<IExportStepOutput>>();

            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            // Channel order follows InputPack.ChannelGuids, and the tasks are added in that same
            // order.
            var channels = InputPack.ChannelGuids.Select(systemPerimeter.GetChannel).ToList();
            
            Dictionary<Guid, List<MarshalDeviceRecord>> recordFiles;
            Dictionary<Guid, List<MarshalPackFragment>> fragments;
            // The two dictionaries are keyed by channel Guid and give the record files and
            // fragments that the loop below reads.
            CheckFilesAndFragments(channels, out recordFiles, out fragments);

            foreach (var channel in channels)
            {
                //Вытаскиваем фрагменты канала
                if (!recordFiles.ContainsKey((channel).Guid) || !fragments.ContainsKey(channel.Guid)) { continue; }

                var recordFilesForChannel = recordFiles[channel.Guid];
                var fragmentsForChannel = fragments[channel.Guid];


                // In OneFile mode all fragments of a channel go through one pipeline and one task. In
                // any other mode each fragment gets its own pipeline and task.
                if (InputPack.ExportArchiveMode == MarshalExportArchiveMode.OneFile)
                {
                    var inputFiles = new List<IExportElement>();

                    foreach (var fragment in fragmentsForChannel)
                    {
                        var fr = fragment;
                        // Cancellation is checked once per fragment while inputs are built, and
                        // throws OperationCanceledException out of this method.
                        cancellationToken.ThrowIfCancellationRequested();

                        var exportFragmentFile = new MarshalDeviceRecord
                        {
                            Channel = channel,
                            StartTime = fr.DateStart,
                            EndTime = fr.DateEnd
                        };
                         
                        inputFiles.Add(new ExportRemoteFile(exportFragmentFile, false));
                    }
                    // The count is taken before the completion command is appended, so it counts
                    // fragments only: three fragments give inputLength 3 in a list of four
                    // elements.
                    inputLength = inputFiles.Count;
                    // The completion command always sits last in the input list.
                    inputFiles.Add(new ExportCompleteCommand());
                    // The pipeline window runs from the earliest fragment start to the latest
                    // fragment end, each built as Date's day plus the Start or End offset.
                    // Fragments of 10:00–11:00 and 14:00–15:00 on one day give 10:00–15:00. An
                    // empty fragment list would make Min throw InvalidOperationException.
                    var minStart = fragmentsForChannel.Select(fr => fr.Date.Date.Add(fr.Start)).Min();
                    var maxEnd = fragmentsForChannel.Select(fr => fr.Date.Date.Add(fr.End)).Max();
                    var channelPipe = PipelineBuilder.BuildPipeline(channel, minStart, maxEnd);

                    channelPipe.StepProgress += pipe_StepProgress;

                    // Passing the token to the Task constructor means a task cancelled before it
                    // starts never runs the pipeline.
                    var task = new Task<IExportStepOutput>(() =>
                                                               channelPipe.Run(new ExportStepInput(inputFiles), cancellationToken), cancellationToken);

                    // A default continuation runs however the task ends, so the handler is removed
                    // after success, fault or cancellation.
                    task.ContinueWith(t => channelPipe.StepProgress -= pipe_StepProgress);

                    exportTasks.Add(task);
                }

                else
                {
                    // The counter restarts for this channel and is incremented once per fragment
                    // below.
                    inputLength = 0;
                    foreach (var fragment in fragmentsForChannel)
                    {


                        var fr = fragment;
                        cancellationToken.ThrowIfCancellationRequested();

                        var exportFragmentFile = new MarshalDeviceRecord()
                        {
                            Channel = channel,
                            StartTime = fr.DateStart,
                            EndTime = fr.DateEnd
                        };                        


                        // Each fragment gets its own two-element input: the file followed by the
                        // completion command.
                        var inputFiles = new List<IExportElement>
                                {
                                    new ExportRemoteFile(exportFragmentFile, false),
                                    new ExportCompleteCommand()
                                };

                        inputLength++;
                        // Here the window comes from DateStart and DateEnd of the single fragment,
                        // not from the Date plus Start/End values used in OneFile mode.
                        var channelPipe = PipelineBuilder.BuildPipeline(channel, fr.DateStart, fr.DateEnd);

                        channelPipe.StepProgress += pipe_StepProgress;

                        var task = new Task<IExportStepOutput>(() => channelPipe.Run(new ExportStepInput(inputFiles), cancellationToken), cancellationToken);

                        task.ContinueWith(t => channelPipe.StepProgress -= pipe_StepProgress);

                        exportTasks.Add(task);
                    }
                }
            }

            return exportTasks;
        }

        /// <summary>
        /// Заглушка на событие конвеера о прогресе по подготовки файлов к экспорту
        /// </summary>
        /// <param name="sender">Источник собитя</param>
        /// <param name="e">Данные события</param>
        private void pipe_StepProgress(object sender, ExportStepProgressEventArgs e)
        {
            // Re-raises the pipeline's progress unchanged through the base class, so subscribers
            // of this exporter see every pipeline's steps.
            RaiseStepProgress(e);
        }

        /// <summary>
        /// Получить файлы записей канала, попадающие во фрагменты, без повторов
        /// </summary>
        /// <param name="guidChannel">Идентификатор канала</param>
        /// <param name="fragments">Фрагменты выгрузки</param>
        /// <returns>Файлы записей</returns>
        protected override List<MarshalDeviceRecord> GetRecordFiles(Guid guidChannel, List<MarshalPackFragment> fragments)
        {
            var recordFiles = new List<MarshalDeviceRecord>();

            foreach (var fr in fragments)
            {
                // The query window for each fragment is that fragment's day plus its Start and End
                // offsets.
                var recordFilesOnFragment = _channelImp.QueryRecordFiles(guidChannel, fr.Date.Date.Add(fr.Start), fr.Date.Date.Add(fr.End));

                foreach (var file in recordFilesOnFragment)
                {
                    // A file counts as a duplicate when channel, start, end, size and event type
                    // all match. For example, a file returned by two overlapping fragments is
                    // added once. The linear scan makes this quadratic in the number of files.
                    if (
                        recordFiles.FirstOrDefault(
                            f =>
                            f.ChannelGuid == file.ChannelGuid && 
                            f.StartTime == file.StartTime && 
                            f.EndTime == file.EndTime && 
                            f.Size == file.Size && 
                            f.RecordEventType == file.RecordEventType) == null)
                    {
                        recordFiles.Add(file);
                    }
                }
            }
            // Files keep the order in which they were first returned, fragment by fragment.
            return recordFiles;
        }
    }
}
