/*
 * Runs the ffmpeg executable to join or trim video files with stream copy, so nothing is
 * re-encoded. Static helpers build the argument string and either block for the outcome or return
 * a task. Each run builds an FFmpegProcess whose Run starts the executable on a long-running task
 * and hands back a TaskCompletionSource task. That task completes with true on exit code 0, with
 * false on a non-zero exit or after Stop, and faults if the process cannot start. Cancelling the
 * constructor's token calls Stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.PluginCore.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.FFmpeg
{
    public class FFmpegProcess
    {
        public const string PathToFFmpeg = @"Vendors\ffmpeg.exe";
        public const string PathToWorkingDir = @"logs\FFmpegLogs";

        private readonly string _processName;
        private readonly string _args;
        private readonly TaskCompletionSource<bool> _taskCompletionSource;

        private CancellationToken _cancellationToken;
        private bool _isStop;

        private Process _exeProcess;

        /// <summary>
        /// One file gives a quoted path, such as "a.ts". Several files give the ffmpeg concat
        /// protocol, so a, b and c become concat:"a|b|c". Callers check the sequence is not empty
        /// first.
        /// </summary>
        private static String GenerateInputFileArguments(IEnumerable<string> recordFiles)
        {
            if (recordFiles.Count() == 1)
            {
                return String.Format("\"{0}\"", recordFiles.First());
            }

            var strBuilder = new StringBuilder("concat:\"");
            foreach (string file in recordFiles)
            {
                strBuilder.Append(file);
                strBuilder.Append("|");
            }
            // Drops the trailing "|" added after the last file.
            strBuilder.Remove(strBuilder.Length - 1, 1);
            strBuilder.Append("\"");
           
            return strBuilder.ToString();
        }

        public static bool Concat(IEnumerable<string> input, string output, CancellationToken token)
        {
            // Empty input returns false without starting ffmpeg.
            if (!input.Any())
                return false;

            var inputFilesArguments = GenerateInputFileArguments(input);
            string args = String.Format("-i {0} -codec copy \"{1}\"", inputFilesArguments, output);

            return RunSync(args, token);
        }
        public static Task<bool> ConcatAsync(IEnumerable<string> input, string output, CancellationToken token)
        {
            if (!input.Any())
                return false.InTask();

            string inputFilesArguments = GenerateInputFileArguments(input);
            string args = String.Format("-i {0} -codec copy \"{1}\"", inputFilesArguments, output);

            var process = new FFmpegProcess(args, token);
            
            return process.Run();
        }

        public static bool Cut(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token)
        {
            // Each TimeSpan is written in its default form, so 90 seconds appears as 00:01:30.
            // Placing -ss and -to after -i trims the output between those two times.
            string args = String.Format("-i \"{0}\" -ss {1} -to {2} -codec copy \"{3}\"", inputFile, cutFrom, cutTo, outputFile);
            
            return RunSync(args, token);
        }
        public static Task<bool> CutAsync(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token)
        {
            string args = String.Format("-i \"{0}\" -ss {1} -to {2} -codec copy \"{3}\"", inputFile, cutFrom, cutTo, outputFile);
            
            var process = new FFmpegProcess(args, token);

            return process.Run();
        }
        
        public static bool RunSync(string args, CancellationToken token)
        {
            if (ExportLogger.IsLogging)
            {
                // -report makes ffmpeg write its own log file. The working directory set in
                // CreateProcessInfo puts that file in the log folder.
                args = "-report " + args;
            }
            ExportLogger.Debug(Resource.FFmpegProcess_RunFFmpegWithAnArgument, args);
            // Result blocks the caller until ffmpeg exits. A failure to start surfaces here as an
            // AggregateException.
            bool actualResult = new FFmpegProcess(args, token).Run().Result;
            if (actualResult)
                ExportLogger.Debug("\tFFmpeg " + Resource.FFmpegProcess_EndedWithoutFatalErrors);
            else
                ExportLogger.Debug("\tFFmpeg " + Resource.FFmpegProcess_CulminatedFatalError);
            return actualResult;
        }

        public FFmpegProcess(string args, CancellationToken token)
        {
            _processName = PathToFFmpeg;
            _args = args;
            _cancellationToken = token;
            _taskCompletionSource = new TaskCompletionSource<bool>();
            _isStop = false;
            // If the token is already cancelled, the callback runs at once. Stop then finds no
            // process and completes the task with false.
            _cancellationToken.Register(CancelProcessExecution);
        }

        private void CancelProcessExecution()
        {
            Stop();
        }

        public Task<bool> Run()
        {
            // The started task is not kept, and callers observe the outcome only through
            // _taskCompletionSource. With a cancelled token, StartInternal may never run, but the
            // registration above has already completed the task.
            System.Threading.Tasks.Task.Factory.StartNew(StartInternal, _cancellationToken, TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
            return _taskCompletionSource.Task;
        }

        private void StartInternal()
        {
            // EnableRaisingEvents must be set or the Exited handler that completes the task would
            // never fire.
            _exeProcess = new Process
            {
                StartInfo = CreateProcessInfo(_processName, _args),
                EnableRaisingEvents = true
            };
            
            _exeProcess.Exited += exeProcess_Exited;
            try
            {
                _exeProcess.Start();
            }
            catch (Exception ex)
            {
                // Clearing the field sends a later Stop down the no-process path, and TrySet
                // ignores it once the exception is set.
                _exeProcess = null;
                _taskCompletionSource.TrySetException(ex);
            }
        }

        /// <summary>
        /// Marks the run as stopped before killing, so the Exited handler reports false instead of
        /// reading the killed process's exit code.
        /// </summary>
        public void Stop()
        {
            _isStop = true;
            var process = _exeProcess;
            if (process == null)
            {
                _taskCompletionSource.TrySetResult(false);
                return;
            }
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        private ProcessStartInfo CreateProcessInfo(string pathToProcess, string processArguments)
        {
            var processStartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = pathToProcess,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = processArguments
            };

            if (ExportLogger.IsLogging)
            {
                // The folder sits beside the executing assembly and is created on first use.
                var workDir =
                    Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), PathToWorkingDir);
                if (!Directory.Exists(workDir))
                {
                    Directory.CreateDirectory(workDir);
                }
                processStartInfo.WorkingDirectory = workDir;
            }

            return processStartInfo;
        }

        private void exeProcess_Exited(object sender, EventArgs e)
        {
            // TrySetResult lets whichever outcome arrives first win, so a stop or start failure is
            // not overwritten.
            if (_isStop)
                _taskCompletionSource.TrySetResult(false);
            else
                _taskCompletionSource.TrySetResult(((Process)sender).ExitCode == 0);
        }
    }
}
