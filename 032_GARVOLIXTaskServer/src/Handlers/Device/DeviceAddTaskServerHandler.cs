/*
 * Adds a batch of devices by starting one single-device add task per device and waiting for each,
 * with a timeout scaled by the number of default passwords. Devices are grouped by vendor id: each
 * group runs on its own task and goes through its devices one at a time, while the groups run in
 * parallel. A one-second recurring clock reports percent progress from the shared processed and
 * total counters. Adds in flight are tracked in a locked list, so a thread abort can cancel the
 * groups and abort those adds. Start and finished events bracket the run with one transaction id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Util;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;

namespace GARVOLIX.TaskServer.Handlers.Device
{
    public class DeviceAddTaskServerHandler : ServerTaskHandlerBase<DeviceAddServerTask>
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Milliseconds allowed per default password for one device.
        /// </summary>
        private const int AttemptTimeout = 15000;
        /// <summary>
        /// Checked by every group between devices; CancelToken cancels it once and disposes it.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly IDefaultPasswordsManager _defaultPasswordsManager = IoCServiceServer.Instance.Get<IDefaultPasswordsManager>();
        private readonly RecurrentTask _timeClock;
        private DeviceAddServerTask _task;
        private int _totalDevices;
        private int _processedDevices;

        public DeviceAddTaskServerHandler()
        {
            // Calls OnProgress every 1000 ms while started.
            _timeClock = new RecurrentTask(1000, OnProgress, "clock for device add task", false);
        }

        public override void Execute(DeviceAddServerTask task)
        {
            var clientTransactionId = Guid.NewGuid();
            var bizTasks = new List<BpExecuteState>();

            try
            {
                _task = task;
                _stopwatch.Start();
                _timeClock.Start();

                var defPassesAmount = _defaultPasswordsManager.GetDefaultPasswords(true).Count();
                // A count of zero is treated as one. For example, 3 passwords give 3 × 15000 =
                // 45000 ms per device, and 0 passwords give 15000 ms.
                defPassesAmount = defPassesAmount == 0 ? 1 : defPassesAmount;
                var deviceAddTimeout = AttemptTimeout*defPassesAmount;
                var devices = _task.Devices.ToList();
                _totalDevices = devices.Count;
                _processedDevices = 0;

                EventHolder.Instance.RaiseEvent(new PerimeterDeviceAddStarted(clientTransactionId, false, _totalDevices));

                var deviceGroups = devices.GroupBy(
                    dev => dev.VendorId,
                    dev => dev);
                var tasks = new List<System.Threading.Tasks.Task>();
                var token = _cancellationTokenSource.Token;
                foreach (var grouping in deviceGroups)
                {
                    // A separate local per iteration, so each lambda works on its own vendor
                    // group.
                    var curGrouping = grouping;
                    var t = System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        foreach (var dvc in curGrouping)
                        {
                            // Cancellation is seen only between devices, so an add already being
                            // waited on is not interrupted here.
                            if (token.IsCancellationRequested)
                                break;
                            var bTask = DeviceAddOneServerTask.RunAsync(ServerNodeParameters.Instance.CurrentServer.ServerId, dvc, false, false, true);
                            // Registered under lock so the abort handler can find this add while
                            // it is pending.
                            lock (bizTasks)
                                bizTasks.Add(bTask);
                            var timeout = TimeSpan.FromMilliseconds(deviceAddTimeout);
                            // The result is ignored, so a device that times out still counts as
                            // processed.
                            bTask.WaitFor(timeout);
                            lock (bizTasks)
                                bizTasks.Remove(bTask);
                            // Interlocked because vendor groups increment the counter
                            // concurrently.
                            Interlocked.Increment(ref _processedDevices);
                            _task.SetProgressForProgressEnabled("StageNext", _processedDevices, _totalDevices, _stopwatch.Elapsed, 0);
                        }
                    }, token);
                    tasks.Add(t);
                }
                // Overall cap is the per-device timeout times the device count, for example 45000
                // × 10 = 450000 ms.
                var total = deviceAddTimeout * _totalDevices; //max timeout
                System.Threading.Tasks.Task.WaitAll(tasks.ToArray(), total, token);
            }
            catch (ThreadAbortException)
            {
                // The token is cancelled first so that groups start no new adds. A snapshot of the
                // in-flight list is taken under lock, and each add is aborted and given up to 3000
                // ms to finish.
                CancelToken();
                List<BpExecuteState> inFlight;
                lock (bizTasks)
                    inFlight = bizTasks.ToList();
                if (inFlight.Count > 0)
                {
                    inFlight.ForEach(bTask => bTask.Abort());
                    BpExecuteState.WaitAll(inFlight, 3000);
                }
            }
            finally
            {
                // Runs after success, abort or any other exception. It stops the clock and reports
                // the end at 100 along with the finished event.
                _stopwatch.Stop();
                _timeClock.Stop();
                _task.SetProgressForLongTerm("StageEnd", _stopwatch.Elapsed, 100);
                EventHolder.Instance.RaiseEvent(new PerimeterDeviceAddFinished(clientTransactionId, false));
            }
        }

        public override void OnError(DeviceAddServerTask task)
        {
            _stopwatch.Stop();
            if (_timeClock != null)
                _timeClock.Stop();
            CancelToken();
            // Marks the task as errored after stopping timing and cancelling any remaining group
            // work.
            _task.SetProgressForLongTerm("StageError");
        }

        private void OnProgress()
        {
            // Example: 3 of 8 processed gives 37.5; a total of zero reports 0 rather than
            // dividing.
            var percents = _totalDevices != 0 ? 100*(decimal) _processedDevices/(decimal) _totalDevices : 0;
            _task.SetProgressForPercentBased(percents, _stopwatch.Elapsed);
        }

        private void CancelToken()
        {
            // Makes a second call a no-op, so the abort path and OnError can both call this.
            if (_cancellationTokenSource.IsCancellationRequested) return; // already canceled
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
}
