/*
 * Cuts one media file to a time range, with two implementations and providers that create them.
 * FFmpegCutter forwards to FFmpegProcess. RtspUtilCutter starts a native Cut call and returns a
 * task that its callbacks complete: true on completion, an exception on error. Each RtspUtil
 * instance accepts one cut at a time; overlapping calls get false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.RtspExportWrap;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.FFmpeg;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors
{
    public class FFmpegCutter : ICutter
    {
        public bool Cut(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token)
        {
            return FFmpegProcess.Cut(inputFile, cutFrom, cutTo, outputFile, token);
        }

        public Task<bool> CutAsync(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token)
        {
            return FFmpegProcess.CutAsync(inputFile, cutFrom, cutTo, outputFile, token);
        }
    }

    public class RtspUtilCutter : ICutter
    {
        /// <summary>
        /// Taken under _lock when a cut starts and released by either callback.
        /// </summary>
        private bool _busy = false;
        private readonly object _lock = new object();
        private TaskCompletionSource<bool> _cutSource;
        /// <summary>
        /// Delegates are held in fields so they stay reachable while native code may invoke them.
        /// </summary>
        private RtspExport.ProgressCallback _progressCallback;
        private RtspExport.OperationCompleteCallback _operationCompleteCallback;
        private RtspExport.ErrorCallback _errorCallback;

        public bool Cut(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token)
        {
            // Blocks on the task; an error callback surfaces as an AggregateException thrown by
            // Result.
            return CutAsync(inputFile, cutFrom, cutTo, outputFile, token).Result;
        }

        public Task<bool> CutAsync(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token)
        {
            return CreateCutTask(inputFile, cutFrom, cutTo, outputFile, token);
        }

        private Task<bool> CreateCutTask(string inputFile, TimeSpan from, TimeSpan to, string outputFile, CancellationToken token)
        {
            try
            {
                System.Threading.Monitor.Enter(_lock);

                // A concurrent call does not wait; it gets false at once.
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

            // Assigned only after _busy is claimed, so a running cut's source is not replaced.
            _cutSource = new TaskCompletionSource<bool>();
            _progressCallback = FProgressCallback;
            _errorCallback = FErrorCallback;
            _operationCompleteCallback = FEofCallback;

            // The offsets are passed as whole milliseconds; the cast truncates fractions, so 1.9
            // ms becomes 1.
            RtspExport.Cut(inputFile, outputFile, (int) from.TotalMilliseconds, (int) to.TotalMilliseconds, _progressCallback, _operationCompleteCallback, _errorCallback);

            return _cutSource.Task;
        }

        private void FErrorCallback(RtspExportWrap.ErrorCode errorCode)
        {
            // Only a fixed resource message reaches the caller; the error code is dropped.
            _cutSource.SetException(new Exception(Core.Resource.RtspUtilCutter_ErrorWhileCroppingFile));
            _busy = false;
        }

        private void FEofCallback()
        {
            _cutSource.SetResult(true);
            // Releases the instance for its next cut after the result is set.
            _busy = false;
        }

        /// <summary>
        /// Native progress reports are ignored.
        /// </summary>
        private void FProgressCallback(int currentFileNumber, int filesCount)
        {
        }
    }

    public class FFmpegCutterProvider : ICutterProvider
    {
        public ICutter CreateCutter()
        {
            // A fresh cutter is returned for each call.
            return new FFmpegCutter();
        }
    }

    public class RtspUtilCutterProvider : ICutterProvider
    {
        public ICutter CreateCutter()
        {
            // Each step gets its own RtspUtilCutter, and with it its own busy flag.
            return new RtspUtilCutter();
        }
    }
}
