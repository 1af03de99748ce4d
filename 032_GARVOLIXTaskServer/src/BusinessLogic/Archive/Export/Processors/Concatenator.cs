/*
 * Provides two ways to join a list of media files into one output file, plus providers that create
 * them. The FFmpeg variant forwards each call to FFmpegProcess. The RtspUtil variant starts a
 * native ConcatenateList call and hands back a task that its callbacks complete: true on
 * completion, an exception on error. Each RtspUtil instance runs one join at a time; a call made
 * while another is running gets false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.FFmpeg;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors
{
    public class FFmpegConcatenator : IConcatenator
    {
        public Task<bool> ConcatAsync(IEnumerable<string> inputFiles, string outputFile, CancellationToken token)
        {
            return FFmpegProcess.ConcatAsync(inputFiles, outputFile, token);
        }

        public bool Concat(IEnumerable<string> inputFiles, string outputFile, CancellationToken token)
        {
            return FFmpegProcess.Concat(inputFiles, outputFile, token);
        }
    }

    public class RtspUtilConcatenator : IConcatenator
    {
        /// <summary>
        /// Set under _lock when a join starts; cleared only by the completion or error callback.
        /// </summary>
        private bool _busy = false;
        private readonly object _lock = new object();
        private TaskCompletionSource<bool> _concatSource;
        /// <summary>
        /// Kept in fields so the delegates stay reachable while native code may still call them.
        /// </summary>
        private RtspExportWrap.RtspExport.ProgressCallback _progressCallback;
        private RtspExportWrap.RtspExport.OperationCompleteCallback _operationCompleteCallback;
        private RtspExportWrap.RtspExport.ErrorCallback _errorCallback;

        public Task<bool> ConcatAsync(IEnumerable<string> inputFiles, string outputFile, CancellationToken token)
        {
            return CreateConcatTask(inputFiles, outputFile, token);
        }

        public bool Concat(IEnumerable<string> inputFiles, string outputFile, CancellationToken token)
        {
            // Blocks until a callback completes the task; an error callback surfaces here as an
            // AggregateException thrown by Result.
            return CreateConcatTask(inputFiles, outputFile, token).Result;
        }

        private Task<bool> CreateConcatTask(IEnumerable<string> inputFiles, string outputFile, CancellationToken token)
        {
            try
            {
                System.Threading.Monitor.Enter(_lock);

                // A second caller is turned away with false instead of waiting for the running
                // join.
                if (_busy)
                {
                    return TaskCoreExtensions.InTask(false);
                }
                _busy = true;
            }
            finally
            {
                System.Threading.Monitor.Exit(_lock);
            }

            // Replaced only after _busy is taken, so an in-flight join's source is never
            // overwritten by another caller.
            _concatSource = new TaskCompletionSource<bool>();
            _progressCallback = FProgressCallback;
            _errorCallback = FErrorCallback;
            _operationCompleteCallback = FEofCallback;

            // The returned task is completed only through FEofCallback or FErrorCallback.
            RtspExportWrap.RtspExport.ConcatenateList(inputFiles.ToArray(), inputFiles.Count(), outputFile, _progressCallback, _operationCompleteCallback, _errorCallback);

            return _concatSource.Task;
        }

        private void FErrorCallback(RtspExportWrap.ErrorCode errorCode)
        {
            // The native error code is not carried into the exception; only the fixed resource
            // message is.
            _concatSource.SetException(new System.Exception(Core.Resource.RtspUtilConcatenator_ErrorSplicingFiles));
            // Clearing _busy lets this instance accept its next join.
            _busy = false;
        }

        private void FEofCallback()
        {
            _concatSource.SetResult(true);
            _busy = false;
        }

        /// <summary>
        /// Progress reports from the native side are ignored.
        /// </summary>
        private void FProgressCallback(int currentFileNumber, int filesCount)
        {
        }
    }

    public class FFmpegConcatenatorProvider : IConcatenatorProvider
    {
        /// <summary>
        /// A new instance is created on each call, so each step has its own state.
        /// </summary>
        public IConcatenator CreateConcatenator()
        {
            return new FFmpegConcatenator();
        }
    }

    public class RtspConcatenatorProvider : IConcatenatorProvider
    {
        /// <summary>
        /// A new instance on each call gives every step its own busy flag and task source.
        /// </summary>
        public IConcatenator CreateConcatenator()
        {
            return new RtspUtilConcatenator();
        }
    }
}
