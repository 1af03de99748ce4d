using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters.Base
{
    /// <summary>
    /// Runs an export: the subclass builds one not-yet-started task per pipeline, and the tasks
    /// are launched one after another, so only one ffmpeg chain works at a time. The files the
    /// pipelines put out make the result. Started is raised once the tasks are formed, Finished
    /// always, with HasError set when the export failed or was cancelled.
    /// </summary>
    internal abstract class ExporterBase<TPackInfo> : IExporter
        where TPackInfo : MarshalPackInfoBase
    {
        protected TPackInfo InputPack;

        protected IPipelineBuilder PipelineBuilder;

        public event EventHandler<ExportStartedEventArgs> Started;

        public event EventHandler<ExportStepProgressEventArgs> StepProgress;

        public event EventHandler<ExportFinishedEventArgs> Finished;

        public Task<IExportResult> Export(CancellationToken cancellationToken)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() => RunExport(cancellationToken), cancellationToken);
        }

        /// <summary>
        /// Creates the export tasks, not started; inputLength is the number of input elements
        /// the tasks will work through.
        /// </summary>
        protected abstract List<Task<IExportStepOutput>> CreateExportTasks(CancellationToken cancellationToken, out int inputLength);

        protected void RaiseStepProgress(ExportStepProgressEventArgs e)
        {
            var handler = StepProgress;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private IExportResult RunExport(CancellationToken cancellationToken)
        {
            var hasError = true;
            try
            {
                int inputLength;
                var tasks = CreateExportTasks(cancellationToken, out inputLength);
                ExportLogger.Debug(Resource.ExporterBase_FormedTasks);

                var started = Started;
                if (started != null)
                {
                    started(this, new ExportStartedEventArgs(inputLength));
                }

                var result = new ExportResult();
                foreach (var task in tasks)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    ExportLogger.Debug(Resource.ExporterBase_LaunchNextTask);
                    task.Start();

                    var output = task.Result;
                    if (output == null || !output.IsSuccess)
                    {
                        continue;
                    }

                    foreach (var file in output.OutputData.OfType<ExportFile>())
                    {
                        result.OutputFiles.Add(file.FileName);
                    }
                }

                cancellationToken.ThrowIfCancellationRequested();
                hasError = false;
                return result;
            }
            finally
            {
                var finished = Finished;
                if (finished != null)
                {
                    finished(this, new ExportFinishedEventArgs(hasError));
                }
            }
        }
    }
}
