/*
 * Starts the satellite console from its arguments, then keeps the process alive until one of three
 * signals ends it. Main blocks on a shared manual reset event that is set when the network address
 * changes, when the parent process can no longer be found, or when the task dispatcher has
 * reported no executing tasks on five polls in a row. A thread-pool loop polls the parent and the
 * dispatcher. Windows error dialogs are turned off first, so a crash does not block on a message
 * box.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Satellite.Starters;

namespace GARVOLIX.StreamServiceConsole
{
    class Program
    {
        /// <summary>
        /// Main waits on this event, and each exit path sets it; once set, it stays signalled.
        /// </summary>
        static readonly ManualResetEvent _manualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Counts consecutive idle polls; only the watcher loop reads or writes it.
        /// </summary>
        static int _countTryBeforeExit;
        static void Main(string[] args)
        {
            // SetErrorMode returns the previous mode, so the inner call reads the current flags
            // while briefly setting the default, and the outer call restores them with the three
            // suppression flags added.
            // Mono maps kernel32.dll but has no SetErrorMode entry, and there are no error boxes to suppress.
            try { DisableWindowReport.SetErrorMode(DisableWindowReport.SetErrorMode(ErrorModes.SYSTEM_DEFAULT) | ErrorModes.SEM_NOGPFAULTERRORBOX | ErrorModes.SEM_FAILCRITICALERRORS | ErrorModes.SEM_NOOPENFILEERRORBOX); }
            catch (EntryPointNotFoundException) { }
            
            try
            {
                AppDynamicConsoleStarter.Start(args);
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // If the pool refuses the work item, startup throws rather than running without the
            // watcher.
            if (
                !ThreadPool.QueueUserWorkItem(
                    obj =>
                        {
                            CheckMainProcessRoutine(
                                AppDynamicConsoleStarter.ArgsHelper.IdParentProcess);
                        }))
            {
                throw new ApplicationException(TaskServer.Core.Resource.Program_ErrorStartingSessionThread);
            }

            // Any network address change ends the wait.
            NetworkChange.NetworkAddressChanged +=
                new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);

            _manualResetEvent.WaitOne();
        }
        private static void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            _manualResetEvent.Set();
        }

        private static void CheckMainProcessRoutine(int? parentProcessId)
        {
            while (true)
            {
                var processes = Process.GetProcesses();
                // When parentProcessId is null the predicate is false for every process, so the
                // loop signals exit on its first pass.
                var parentProcess = processes.FirstOrDefault(process => parentProcessId.HasValue && process.Id == parentProcessId.Value);
                if (parentProcess == null)
                {
                    _manualResetEvent.Set();
                    return;
                }
                // The dispatcher exists only once the main server has initialized this satellite; until then no task runs.
                var countExecutingTask = TaskDispatcher.Instance == null ? 0 : TaskDispatcher.Instance.GetExecutingCount();
                if (countExecutingTask == 0)
                {
                    _countTryBeforeExit++;
                }
                else
                {
                    // Any executing task resets the count, so the five idle polls must be
                    // consecutive.
                    _countTryBeforeExit = 0;
                }
                // With no tasks, the count reaches 5 at the fifth poll, after four 5-second
                // sleeps, about 20 seconds after the first poll.
                if (_countTryBeforeExit == 5)
                {
                    _manualResetEvent.Set();
                    return;
                }
                Thread.Sleep(5000); 
            }
        }
    }

    [Flags]
    internal enum ErrorModes : uint
    {
        SYSTEM_DEFAULT = 0x0,
        SEM_FAILCRITICALERRORS = 0x0001,
        SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
        SEM_NOGPFAULTERRORBOX = 0x0002,
        SEM_NOOPENFILEERRORBOX = 0x8000
    }

    internal static class DisableWindowReport
    {
        /// <summary>
        /// Resolves against kernel32.dll, which exists only on Windows.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern ErrorModes SetErrorMode(ErrorModes mode);
    } 
}
