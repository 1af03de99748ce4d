/*
 * Runs a device discovery for a fixed window of AddProcessIntervalSec seconds and collects what it
 * finds into the task's Devices list. The constructor sets up an inner search wrapper whose vendor
 * callbacks are raised as OnNewDevice events. The handler turns each event into a MarshalDevice
 * after dropping incomplete results and repeats of an (IP, port) pair already collected. A
 * one-second clock reports the share of the window elapsed, capped at 100 percent. Execute blocks
 * until the window ends or the token is cancelled, then cancels and disposes the token source.
 * After that, the vendor search and this handler's token source are spent.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Domains.Factory;

namespace GARVOLIX.TaskServer.Handlers.Device
{
    public class DeviceSearchTaskServerHandler : ServerTaskHandlerBase<DeviceSearchServerTask>
    {
        /// <summary>
        /// Length of the search window in seconds. It is read once at construction and used both as
        /// the wait limit and as the base for percent progress.
        /// </summary>
        private readonly int _timeout;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly RecurrentTask _timeClock;
        private DeviceSearchServerTask _task;
        /// <summary>
        /// Count of devices added so far. It is passed as both the current and the total count in
        /// progress reports.
        /// </summary>
        private int _count;
        private readonly IDeviceImp _deviceImp;
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        private readonly DeviceSearchTaskInternal _searchTaskInternal;

        public DeviceSearchTaskServerHandler()
        {
            _timeout = ServerNodeParameters.Instance.CommonParameters.AddProcessIntervalSec;
            // Calls OnProgress every 1000 ms between Start and Stop in Execute.
            _timeClock = new RecurrentTask(1000, OnProgress, "clock for device search task");
            _searchTaskInternal = new DeviceSearchTaskInternal();
            // The subscription is made once here, and both Execute's finally block and OnError
            // remove it.
            _searchTaskInternal.OnNewDevice += search_OnNewDevice;
            _deviceImp = IoCServiceServer.Instance.Get<IDeviceImp>();
        }

        public override void Execute(DeviceSearchServerTask task)
        {
            _task = task;
            try
            {
                _task.SetProgressForLongTerm(StageResult.Start);
                _timeClock.Start();
                _stopwatch.Start();
                var selectNetworkInterface = ServerNodeParameters.Instance.SearchDeviceNetwork;
                // When no search network is configured, the search runs on the current server's
                // IP.
                if (string.IsNullOrEmpty(selectNetworkInterface))
                {
                    selectNetworkInterface = ServerNodeParameters.Instance.CurrentServer.IP;
                }

                var timeout = TimeSpan.FromSeconds(_timeout);
                // The vendor search shares the same timeout and token source, so cancelling the
                // source below also stops it. Results arrive through OnNewDevice while Execute
                // waits.
                _searchTaskInternal.Start(selectNetworkInterface, task.UseSdkProtocol, task.UseOnvifProtocol, timeout, _tokenSource);
                // Nothing ever sets this event, so Wait works only as a sleep. It returns when the
                // timeout passes, or throws OperationCanceledException if the token is cancelled
                // first.
                var ev = new ManualResetEventSlim();
                ev.Wait(timeout, _tokenSource.Token);
                // This step skips the cancel and dispose when the source was already cancelled,
                // for example by OnError.
                if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
                {
                    _tokenSource.Cancel();
                    _tokenSource.Dispose();
                }
            }
            finally
            {
                // Unsubscribing here means results reported after the window no longer reach the
                // task's list.
                _searchTaskInternal.OnNewDevice -= search_OnNewDevice;
                _timeClock.Stop();
                _stopwatch.Stop();
            }
        }

        public override void OnError(DeviceSearchServerTask task)
        {
            // The handler is torn down only while the token is still live. This keeps Cancel and
            // Dispose from running a second time after Execute has already done them.
            if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
            {
                _searchTaskInternal.OnNewDevice -= search_OnNewDevice;
                _timeClock.Stop();
                _stopwatch.Stop();
                _tokenSource.Cancel();
                _tokenSource.Dispose();
            }
        }

        private void search_OnNewDevice(object sender, FindNewDeviceEventArgs e)
        {
            FindDevice(e.DeviceSearchResult);
        }

        private void FindDevice(IDeviceSearchResult result)
        {
            // Results with a blank IP or port 0 are ignored.
            if (string.IsNullOrWhiteSpace(result.IpAddress) || result.Port == 0) return;


            if (_task.Devices.ToList().Any(d => d.Ip.Equals(result.IpAddress) && d.Port == result.Port))
            {
                return;
            }
            // Returns the servers that already hold a device at this IP and port. A non-empty list
            // means the device is already registered.
            var servers = _deviceImp.GetServerIds(result.IpAddress, result.Port);
            var confServ = ServerNodeParameters.Instance.CurrentServer;
            // The device starts with a fresh Guid on the current server. VendorId is cast directly
            // to MarshalVendor, and RTSP is on by default only for vendor id 5.
            var added = new MarshalDevice(confServ)
                            {
                                Guid = Guid.NewGuid(),
                                AddedServers = servers,
                                Server = confServ,
                                DeviceConfigServerGuid = confServ.Guid,
                                Ip = result.IpAddress,
                                Port = result.Port,
                                Vendor = (MarshalVendor)result.VendorId,
                                VendorId = result.VendorId,
                                SerialNo = result.SerialNo,
                                DeviceType = result.DeviceType,
                                Mac = result.MacAddress,
                                RtspEnabled = (result.VendorId == 5),
                            };
            //ONVIF
            if (result.OnvifInfo != null)
            {
                // An ONVIF record is attached only when the search result carries ONVIF info. It
                // is tied to the new device's Guid.
                added.Onvif = new MarshalOnvif
                {
                    IsCreated = true,
                    DeviceGuid = added.Guid,
                    UrlDeviceService = result.OnvifInfo.UrlDeviceService
                };
            }

            // For a device already registered elsewhere, the stored name and RTSP setting replace
            // the vendor-based default.
            if (added.AddedServers != null && added.AddedServers.Count > 0)
            {
                added.Name = _deviceImp.GetDeviceName(added.Ip, added.Port);
                added.RtspEnabled = _deviceImp.UseRtspConnection(added.Ip, added.Port);
            }

            _task.Devices.Add(added);
            
            _count++;
            // Percent progress comes from elapsed time, not from the number of devices found.
            _task.SetProgressForProgressEnabled(StageResult.Next, _count, _count, _stopwatch.Elapsed, GetPercents(_stopwatch.Elapsed, _timeout));
        }

        private decimal GetPercents(TimeSpan timeElapsed, int totalTime)
        {
            // Example: with a 30 s window and 12 s elapsed, the result is 100 × 12000 / 30000 =
            // 40. A window of 0 makes this decimal division throw DivideByZeroException.
            var percents = 100 * ((decimal)timeElapsed.TotalMilliseconds / (totalTime * 1000));
            if (percents > 100) percents = 100;
            return percents;
        }

        private void OnProgress()
        {
            // This clock tick reports time-based progress only. It does not include a device
            // count.
            _task.SetProgressForPercentBased(GetPercents(_stopwatch.Elapsed, _timeout), _stopwatch.Elapsed);
        }

        #region DeviceSearchTaskInternal

        /// <summary>
        /// Adapts the vendor factory's per-result callback into an event, so the outer handler can
        /// detach by unsubscribing.
        /// </summary>
        class DeviceSearchTaskInternal : MarshalByRefObject
        {
            private readonly IVendorFactory _venforFactory;

            public DeviceSearchTaskInternal()
            {
                _venforFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
            }

            public event EventHandler<FindNewDeviceEventArgs> OnNewDevice;

            public void Start(string localIp, bool isUseSdkProtocol, bool isUseOnvifProtocol, TimeSpan timeout, CancellationTokenSource tokenSource)
            {
                var startInfo = new StartDeviceSearchInfo(localIp);
                _venforFactory.StartDeviceSearch(startInfo, FindDevice, timeout, isUseSdkProtocol, isUseOnvifProtocol, tokenSource);
            }

            private void FindDevice(IDeviceSearchResult result)
            {
                // When no handler is subscribed, the result is dropped.
                if (OnNewDevice != null)
                {
                    OnNewDevice(this, new FindNewDeviceEventArgs(result));
                }
            }
        }

        class FindNewDeviceEventArgs : EventArgs
        {
            public IDeviceSearchResult DeviceSearchResult { get; private set; }

            public FindNewDeviceEventArgs(IDeviceSearchResult deviceSearchResult)
            {
                DeviceSearchResult = deviceSearchResult;
            }
        }

        #endregion
    }
}
