/*
 * Tries to turn an undefined device into a defined one and records each outcome for the caller. It
 * runs only when the device is undefined and ready to connect. It loads the device's channels and
 * connects through the vendor factory. A continuation then rejects addresses held by another
 * device on the same server, reads the device information, patches the stored device and saves it.
 * Flags set along the way are packed into DeviceTryDefineResult at the end of Execute. If the
 * device is not eligible, all flags stay false and the warnings stay empty. OnError cancels the
 * shared token and reports Error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results.Connect;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.TaskServer.BusinessLogic.Converters;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Domains.Helpers;

namespace GARVOLIX.TaskServer.Handlers.Device
{
    public class DeviceTryDefineTaskServerHandler : ServerTaskHandlerBase<DeviceTryDefineServerTask>
    {
        private const int TaskTimeout = 60000;

        private readonly IDeviceImp _deviceImp;
        private readonly IChannelImp _channelImp;

        private DeviceTryDefineServerTask _task;
        private Stopwatch _stopwatch;

        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        private bool _canUpdate = false;
        private bool _deviceExists = false;
        private bool _connectSuccess = false;
        private IEnumerable<string> _warnings = new List<string>();
        private bool _updateSuccess = false;

        /// <summary>
        /// This 15000 ms limit applies to the connect-and-update chain.
        /// </summary>
        private readonly int _timeout = (int)TimeSpan.FromSeconds(15).TotalMilliseconds;

        public DeviceTryDefineTaskServerHandler()
        {
            _deviceImp = IoCServiceServer.Instance.Get<IDeviceImp>();
            _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
        }

        public override void Execute(DeviceTryDefineServerTask task)
        {
            _task = task;
            _stopwatch = new Stopwatch();
            _stopwatch.Start();
            try
            {
                var mDevice = task.UpdatingDevice;
                // CanUpdate also stores its answer in _canUpdate for the result.
                if (CanUpdate(mDevice))
                {
                    mDevice.Channels = _channelImp.GetByDeviceGuid(mDevice.Guid);

                    var vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
                    var info = mDevice.ToConnectToDeviceInfo(mDevice.Login, mDevice.Password);
                    var taskConnect = vendorFactory.ConnectToDeviceAsync(mDevice.VendorId, info, _tokenSource);

                    // The continuation is scheduled with the token, so a cancelled token skips the
                    // update.
                    var taskUpdate = taskConnect.ContinueWith(t => UpdateUndefinedDeviceInDb(mDevice, t.Result, _tokenSource.Token, mDevice.Server), _tokenSource.Token);
                    // Wait stops after 15 s, or throws if the token is cancelled. However, reading
                    // Result on the next line still blocks until the chain ends, and throws
                    // AggregateException if the chain was cancelled or faulted.
                    taskUpdate.Wait(_timeout, _tokenSource.Token);
                    _updateSuccess = taskUpdate.Result;
                }
            }
            finally
            {
                _stopwatch.Stop();
            }
            // This line is not reached when Execute throws, so the caller then gets no result
            // object.
            task.Result = new BpResultData<DeviceTryDefineResult>(new DeviceTryDefineResult(_canUpdate, _deviceExists, _connectSuccess, _warnings, _updateSuccess));
        }

        public override void OnError(DeviceTryDefineServerTask task)
        {
            if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
            }
            // This uses the task stored by Execute, not the parameter.
            _task.SetProgressForLongTerm(StageResult.Error);
        }

        private bool CanUpdate(MarshalDevice mDevice)
        {
            return _canUpdate = mDevice.IsUndefinedAndReadyToConnect();
        }

        private bool UpdateUndefinedDeviceInDb(MarshalDevice mDevice, ConnectToDeviceResult result, CancellationToken token, MarshalConfigServer server)
        {
            // After a failed connect, no duplicate check, information read or save is done.
            if (!result.ExecuteResult.IsSuccess)
            {
                _connectSuccess = false;
                return false;
            }
            _connectSuccess = true;

            var existDevGuid = _deviceImp.Exist(mDevice.Ip, mDevice.Port, server.Guid);
            // The IP and port check is skipped for a device whose IP is undefined. A match under
            // another Guid means the address already belongs to a different device.
            if (!mDevice.HasUndefinedIp() && existDevGuid != Guid.Empty && existDevGuid != mDevice.Guid)
            {
                _deviceExists = true;
                return false;
            }

            // The domain lookup always runs, but its match counts only when the device actually
            // has a domain name.
            existDevGuid = _deviceImp.ExistByDomainName(mDevice.DomainName, mDevice.Port, server.Guid);
            if (mDevice.HasDomainName() && existDevGuid != Guid.Empty && existDevGuid != mDevice.Guid)
            {
                _deviceExists = true;
                return false;
            }

            var devInfo = result.ConnectInfo.DeviceInfo;
            var autorInfo = result.ConnectInfo.DeviceInfo.AutorizationInfo;
            var vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
            var inf = new DeviceInformationInfo(devInfo);
            var taskDeviceInfo = vendorFactory.GetDeviceInformationAsync(result.VendorId, inf, DomainTokenHelper.NewTokenSource(token));
            // The disconnect is issued only after a successful, non-cancelled information read,
            // and it is not awaited.
            taskDeviceInfo.ContinueWith(taskInfo =>
            {
                if (taskInfo.IsCanceled || !taskInfo.Result.ExecuteResult.IsSuccess) return;
                var info = taskInfo.Result.Info;
                var ddInfo = new DisconnectFromDeviceInfo(info.DeviceInfo);
                vendorFactory.DisconnectFromDeviceAsync(result.VendorId, ddInfo);
            }, token);

            // Reading Result blocks this continuation until the information read finishes.
            var dto = taskDeviceInfo.Result;
            if (!dto.ExecuteResult.IsSuccess)
            {
                _connectSuccess = false;
                return false;
            }

            var actualDevice = DeviceResultConverter.ToMarshalDevice(dto, server, result.VendorId, autorInfo);

            var forceUpdate = _task.ForceUpdate;
            // Without ForceUpdate, any warning from the patch stops the save. The method then
            // returns false and passes the warnings into the result.
            _warnings = mDevice.PatchWithActualDeviceInfo(actualDevice, forceUpdate);
            if (!forceUpdate && _warnings.Any())
            {
                return false;
            }

            // The device is marked as edited before it is saved, and only then does the method
            // return true.
            mDevice.SetEdited();
            _deviceImp.Save(mDevice);

            return true;
        }
    }
}
