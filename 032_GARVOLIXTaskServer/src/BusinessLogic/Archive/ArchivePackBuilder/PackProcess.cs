/*
 * Runs an external executable with no window and no shell, and reports whether it ended with exit
 * code zero. Start queues StartInternal as a long-running task and blocks on a
 * TaskCompletionSource. That source is completed either by a failed launch or by the Exited
 * handler. While the process runs, StartInternal polls the parent and own cancellation tokens; on
 * cancellation it calls Stop, which marks the stop, kills the process and waits, so the result
 * becomes false. The parent token is not checked when the instance was created with isNeedExports
 * set.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    /// <summary>
    /// Класс предоставляет методы для работы с процессом упаковки/экспорта
    /// </summary>
    public sealed class PackProcess
    {
        #region Fileds
        
        private readonly string _processName;
        private readonly string _args;
        private Process _exeProcess;
        /// <summary>
        /// Start blocks on the task of this source; it is set to false on launch failure or stop,
        /// otherwise to whether the exit code is zero.
        /// </summary>
        private readonly TaskCompletionSource<bool> _taskCompletionSource;
        private readonly Task<bool> _task;
        private readonly CancellationTokenSource _parentCancellationTokenSource;
        /// <summary>
        /// When true, cancelling the parent token does not stop the process; only the own token
        /// does.
        /// </summary>
        private readonly bool _isNeedExports;
        private readonly CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Read by the Exited handler to tell a forced kill from a normal exit.
        /// </summary>
        private bool _isStop;
        #endregion

        #region Constructor

        /// <summary>
        /// Инициализирует новый экземпляр класса 
        /// </summary>
        /// <param name="processName">Имя выполняемого файла</param>
        /// <param name="args">Аргументы коммандной строки</param>
        /// <param name="parentCancellationTokenSource">Опционально токен отмены операции родительских задач</param>
        /// <param name="isNeedExports">Параметр DisconnectCancelIfArchiveNeedExports</param>
        public PackProcess(string processName, string args, CancellationTokenSource parentCancellationTokenSource, bool isNeedExports = false)
        {
            _processName = processName;
            _args = args;
            _parentCancellationTokenSource = parentCancellationTokenSource;
            _isNeedExports = isNeedExports;
            _cancellationTokenSource = new CancellationTokenSource();
            _taskCompletionSource = new TaskCompletionSource<bool>();
            _task = _taskCompletionSource.Task;
            _isStop = false;
        }
        #endregion
        #region  Methods
        /// <summary>
        /// Запускает процесс
        /// </summary>
        /// <returns>Возвращает результат выполнения</returns>
        public bool Start()
        {
            // Start returns only once the completion source is set, i.e. after the process has
            // exited or failed to launch.
            System.Threading.Tasks.Task.Factory.StartNew(StartInternal, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            return _task.Result;
        }
        /// <summary>
        /// Запускает приватный процесс
        /// </summary>
        private void StartInternal()
        {
            _exeProcess = new Process
            {
                StartInfo = CreateProcessInfo(_processName, _args),
                EnableRaisingEvents = true
            };
            // Subscribed before Start, and EnableRaisingEvents is set above, so an exit is
            // reported even if the process ends immediately.
            _exeProcess.Exited += exeProcess_Exited;
            try
            {
                _exeProcess.Start();
            }
            catch (Exception)
            {
                // A launch failure, for example a missing executable, yields false; the process
                // never runs, so the exit handler does not set a result.
                _taskCompletionSource.TrySetResult(false);
                return;
            }

            // Keeps checking both tokens until the process exits; a cancellation from either one
            // is turned into Stop.
            while (!_exeProcess.HasExited)
            {
                try
                {
                    //Если поток не нужен для экспорта то cancelIfNeedsExports - false (Задача соединения имеет право отменяться если не нужны экспорты для архива)
                    if (!_isNeedExports && _parentCancellationTokenSource != null)
                    {
                        _parentCancellationTokenSource.Token.ThrowIfCancellationRequested();
                    }

                    if (_cancellationTokenSource != null)
                    {
                        _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    }
                }
                catch (OperationCanceledException)
                {
                    // Stop kills the process and waits for it, so HasExited becomes true and the
                    // loop ends.
                    Stop();
                }
            }
        }
        /// <summary>
        /// Останавливает процесс
        /// </summary>
        public void Stop()
        {
            // Set before Kill so the exit handler reports false instead of interpreting the killed
            // process's exit code.
            _isStop = true;
            _exeProcess.Kill();
            _exeProcess.WaitForExit();
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
            }
        }

        /// <summary>
        /// With UseShellExecute false, FileName is started directly as an executable, not opened
        /// through the shell.
        /// </summary>
        private ProcessStartInfo CreateProcessInfo(string pathToProcess, string processArguments)
        {
            return new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = pathToProcess,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = processArguments
            };
        }
        #endregion
        #region Helpers
        private void exeProcess_Exited(object sender, EventArgs e)
        {
            // A stopped process counts as failed regardless of its exit code.
            if (_isStop)
            {
                _taskCompletionSource.SetResult(false);
            }
            else
                _taskCompletionSource.SetResult(_exeProcess.ExitCode == 0);
        }
        #endregion
    }
}
