/*
 * Keeps this server's share of devices in the node perimeter and probes whether they can be
 * reached. Load runs once and, under the lock, marks each device from IDeviceImp NotAvailable. It
 * raises a Remove event for devices assigned to other servers, adds the rest, and starts one
 * background task per vendor. Each task connects to its devices in turn: success sets Connected
 * and disconnects asynchronously, while failure starts an async retry that tries up to three more
 * times, 20 seconds apart. Lookups by GUID, channel number and IP/port scan Perimeter.Devices
 * linearly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.NodePerimeter;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results.Connect;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter
{
    public class ServerSystemPerimeter : NodeSystemPerimeter, ISystemPerimeter
    {
        #region Fields
        private readonly IVendorFactory _vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
        #endregion

        #region Implementation of IPerimeter
        public override void Load(bool isNeedConnected = true, Func<List<MarshalDevice>> actionLoad = null)
        {
            // The flag is set at the start of the lock, so any later Load call returns
            // immediately.
            if (_isLoaded) return;
            lock (_lockObject)
            {
                _isLoaded = true;
                var server = ServerNodeParameters.Instance.CurrentServer;
                var deviceImp = IoCServiceServer.Instance.Get<IDeviceImp>();
                foreach (var device in deviceImp.GetAll())
                {
                    // Every device starts out NotAvailable; only the availability checks started
                    // below raise a device to Connected.
                    device.Status = MarshalDeviceStatuses.NotAvailable;
                    if (!device.Server.Equals(server))
                    {
                        // Devices of another server are not added; the Remove event tells
                        // listeners to drop them from this server's perimeter.
                        EventHolder.Instance.RaiseEvent(new PerimeterChanged(server.ServerId, device, PerimeterState.Remove));
                        continue;
                    }
                    Add(device, false);
                }

                // This must run after all devices are added, because it groups Perimeter.Devices.
                // It returns without waiting for the checks.
                CheckAvailableDevice();
            }
        }

        protected override bool CanChangePerimeter(MarshalDevice device)
        {
            // Changes to the perimeter are allowed only for devices assigned to the current
            // server.
            return device.Server.Equals(ServerNodeParameters.Instance.CurrentServer);
        }

        /// <summary>
        /// Gets the channel.
        /// </summary>
        /// <param name="deviceGuid">The device GUID.</param>
        /// <param name="number">The number.</param>
        public MarshalChannel GetChannelByNumber(Guid deviceGuid, int number)
        {
            var device = GetDevice(deviceGuid);
            // Returns null when the device is unknown or has no channel with that number; with
            // duplicate numbers, the first match wins.
            return device != null ? device.Channels.Where(ch => ch.ChannelNumber == number).FirstOrDefault() : null;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <param name="deviceGuid">The device GUID.</param>
        public MarshalDevice GetDevice(Guid deviceGuid)
        {
            // Returns null when the GUID is not in the perimeter.
            return Perimeter.Devices.Where(dev => dev.Guid == deviceGuid).FirstOrDefault();
        }

        /// <summary>
        /// Determines whether the specified IP port is exist.
        /// </summary>
        /// <param name="ip">The IP.</param>
        /// <param name="port">The port.</param>
        /// <returns>
        ///   <c>true</c> if the specified IP port is exist; otherwise, <c>false</c>.
        /// </returns>
        public bool Exist(string ip, int port)
        {
            // IP addresses are compared as exact, case-sensitive strings, so differently formatted
            // forms of one address do not match.
            return Perimeter.Devices.Any(dev => ip == dev.Ip && port == dev.Port);
        }

        private void CheckAvailableDevice()
        {
            // Devices of one vendor are checked one after another on one thread, while different
            // vendors are checked in parallel.
            var devicesByVendor = Perimeter.Devices.GroupBy(d => d.VendorId);
            foreach (var devices in devicesByVendor)
            {
                var nameThread = string.Format("check available devices vendorId: {0}", devices.Key);
                var thrDevice =
                    new ThreadedTask(task => CheckAvailableDevice(devices), null, nameThread, true);
                thrDevice.Start();
            }
        }

        private void CheckAvailableDevice(IEnumerable<MarshalDevice> devices)
        {
            foreach (var device in devices)
            {
                try
                {
                    var conInfo = device.ToConnectToDeviceInfo();
                    // This connect is synchronous; a failure is logged and passed to the async
                    // retry below.
                    var conRes = _vendorFactory.ConnectToDevice(device.VendorId, conInfo, null);
                    if (!conRes.ExecuteResult.IsSuccess)
                    {
                        Logger.Error(conRes.ExecuteResult.Error);
                        // Starts the asynchronous retry, which later sets the final status; the
                        // device stays Fail until then.
                        CheckAvailableDevice(device);
                        continue;
                    }
                    device.Status = MarshalDeviceStatuses.Connected;
                    UpdateStatus(device);

                    var discInfo = device.ToDisconnectFromDeviceInfo();
                    // The loop does not wait for the disconnect and moves straight on to the next
                    // device.
                    _vendorFactory.DisconnectFromDeviceAsync(device.VendorId, discInfo, null)
                        .ContinueWith(task =>
                                          {
                                              var disconRes = task.Result;
                                              // A null disconnect result is ignored.
                                              if (disconRes == null) return;
                                              var executeResult = disconRes.ExecuteResult;
                                              var deviceInfo = disconRes.DisconnectInfo.DeviceInfo;
                                              if (executeResult.IsSuccess)
                                              {
                                                  Logger.Error("disconnect from device: {0}", deviceInfo);
                                              }
                                              else
                                              {
                                                  Logger.Error("error disconnect from device: {0}, error: {1}", deviceInfo,
                                                               executeResult.Error);
                                              }
                                          });
                }
                catch(Exception e)
                {
                    // An exception for one device is logged, and the loop continues with the next
                    // device.
                    Logger.Error(e.Message);
                    Logger.Error(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Check device that can call asynchronously
        /// </summary>
        /// <param name="mDevice">The m device.</param>
        private void CheckAvailableDevice(MarshalDevice mDevice)
        {
            var connectInfo = mDevice.ToConnectToDeviceInfo();
            // The first attempt is asynchronous. A failure publishes NotAvailable at once, before
            // the retries start.
            _vendorFactory.ConnectToDeviceAsync(mDevice.VendorId, connectInfo,null, null, false).ContinueWith(task =>
            {
                var executeResult = task.Result.ExecuteResult;
                if (!executeResult.IsSuccess)
                {
                    mDevice.Status = MarshalDeviceStatuses.NotAvailable;
                    UpdateStatus(mDevice);
                }

                var count = 0;
                using (var token = new System.Threading.CancellationTokenSource())
                {
                    // For example, if the first attempt fails, the first retry fails and the
                    // second succeeds, count ends at 2 and the device becomes Connected. A device
                    // that never answers is settled after three 20-second waits plus the connect
                    // times.
                    while (!executeResult.IsSuccess && count<3)
                    {
                        // The sleep and the blocking Result below hold the thread that runs the
                        // continuation for the whole retry period.
                        System.Threading.Thread.Sleep(20000);
                        // Retries reuse the connect info returned with the first attempt's result.
                        var connect = _vendorFactory.ConnectToDeviceAsync(mDevice.VendorId, task.Result.ConnectInfo, token).Result;
                        executeResult = connect.ExecuteResult;
                        count++;
                    }
                }

                // The final status is written even when the first attempt succeeded; the caller
                // leaves the device Fail until then.
                mDevice.Status = executeResult.IsSuccess ? MarshalDeviceStatuses.Connected : MarshalDeviceStatuses.NotAvailable;
                UpdateStatus(mDevice);
            });
        }
        #endregion
    }
}
