/*
 * Builds one device for every address and port pair in the task's text lists, pings each one and
 * adds the reachable ones one at a time through DeviceAddOneServerTask, waiting up to a minute for
 * each. A stopwatch times the whole run, and its elapsed value goes with every progress stage.
 * Started and finished events share one client transaction guid; the finished one is raised in
 * finally. _currentAdd holds the add in flight, so that OnError, which shares this instance's
 * state with Execute, can abort it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;

namespace GARVOLIX.TaskServer.Handlers.Device
{
    /// <summary>
    /// Adds devices given by hand: one device per address and port from the task's lists
    /// (separated by commas, semicolons or spaces), on the server the operator chose and through
    /// the SDK plug-ins or ONVIF as chosen; each address that answers a ping is added by its own
    /// DeviceAddOneServerTask, one after another.
    /// </summary>
    public class DeviceAddManualTaskServerHandler : ServerTaskHandlerBase<DeviceAddManualServerTask>
    {
        /// <summary>
        /// The longest wait for one single-device add, in ms. After it the loop moves on to the
        /// next device whatever the outcome.
        /// </summary>
        private const int AttemptTimeout = 60000;
        /// <summary>
        /// The timeout for each ping, in ms.
        /// </summary>
        private const int PingTimeout = 1000;
        /// <summary>
        /// Delimiters for both lists. RemoveEmptyEntries makes a run such as ", " count as one
        /// break.
        /// </summary>
        private static readonly char[] Separators = { ',', ';', ' ', '\t', '\r', '\n' };

        private readonly Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Set on each iteration of the add loop. It stays null until the first add starts, so an
        /// early OnError has nothing to abort.
        /// </summary>
        private BpExecuteState _currentAdd;

        public override void Execute(DeviceAddManualServerTask task)
        {
            var clientTransactionId = Guid.NewGuid();
            _stopwatch.Start();
            try
            {
                task.SetProgressForLongTerm(DeviceAddManualServerTask.StageStart);

                task.SetProgressForLongTerm(DeviceAddManualServerTask.StageMakingDevices, _stopwatch.Elapsed);
                var devices = MakeDevices(task);

                task.SetProgressForLongTerm(DeviceAddManualServerTask.StagePingDevices, _stopwatch.Elapsed);
                // Pings run one after another. Each silent host can cost up to 1000 ms, so ten
                // dead addresses delay the add phase by about 10 s.
                var reachable = devices.Where(IsReachable).ToList();

                task.SetProgressForLongTerm(DeviceAddManualServerTask.StageRunAdd, _stopwatch.Elapsed);
                // The count sent to clients is the number of reachable devices, not the number of
                // pairs built.
                EventHolder.Instance.RaiseEvent(new PerimeterDeviceAddStarted(clientTransactionId, true, reachable.Count));
                for (var i = 0; i < reachable.Count; i++)
                {
                    _currentAdd = DeviceAddOneServerTask.RunAsync(((IClientServerBizTask) task).ServerId, reachable[i], true, task.UseSpecifiedLogin, task.UseSdkControlProtocol);
                    _currentAdd.WaitFor(TimeSpan.FromMilliseconds(AttemptTimeout));
                    // Decimal progress: with 4 reachable devices, after the second one (i = 1) it
                    // is 100 × 2 / 4 = 50. With zero reachable devices the loop never runs, so
                    // there is no division by zero.
                    task.SetProgressForLongTerm(DeviceAddManualServerTask.StageNext, _stopwatch.Elapsed, 100m * (i + 1) / reachable.Count);
                }
            }
            finally
            {
                _stopwatch.Stop();
                // Raised even when an exception leaves Execute, including one thrown before the
                // started event went out.
                EventHolder.Instance.RaiseEvent(new PerimeterDeviceAddFinished(clientTransactionId, true));
            }

            // Reached only when no exception escaped the try block.
            task.SetProgressForLongTerm(DeviceAddManualServerTask.StageEnd, _stopwatch.Elapsed, 100);
        }

        public override void OnError(DeviceAddManualServerTask task)
        {
            _stopwatch.Stop();
            if (_currentAdd != null)
            {
                // Aborts only the add in flight; devices already added stay.
                _currentAdd.Abort();
            }

            task.SetProgressForLongTerm(DeviceAddManualServerTask.StageError);
        }

        private static List<MarshalDevice> MakeDevices(DeviceAddManualServerTask task)
        {
            var server = IoCServiceServer.Instance.Get<IConfigServerImp>().GetByGuid(task.DeviceConfigServerGuid);
            var vendor = task.UseSdkControlProtocol ? MarshalVendor.Undefined : MarshalVendor.Onvif;
            var addresses = (task.IpAddresses ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries);
            var ports = (task.Ports ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .ToList();

            var devices = new List<MarshalDevice>();
            foreach (var address in addresses)
            {
                foreach (var port in ports)
                {
                    System.Net.IPAddress ip;
                    // Any text that does not parse as an IP address is stored as a domain name
                    // instead.
                    var isIp = System.Net.IPAddress.TryParse(address, out ip);
                    devices.Add(new MarshalDevice(server)
                    {
                        Guid = Guid.NewGuid(),
                        Ip = isIp ? address : null,
                        DomainName = isIp ? null : address,
                        Port = port,
                        Name = string.Format("{0}:{1}", address, port),
                        RtspEnabled = task.UseRtsp,
                        Login = task.UseSpecifiedLogin ? task.Login : null,
                        Password = task.UseSpecifiedLogin ? task.Password : null,
                        DeviceConfigServerGuid = task.DeviceConfigServerGuid,
                        Vendor = vendor,
                        VendorId = vendor.Id
                    });
                }
            }

            return devices;
        }

        /// <summary>
        /// Pings the IP, or the domain name when there is no IP. A reply other than Success, such
        /// as TimedOut, counts as unreachable. A PingException, for example when a name cannot be
        /// resolved, also gives false, while other exceptions propagate.
        /// </summary>
        private static bool IsReachable(MarshalDevice device)
        {
            try
            {
                using (var ping = new Ping())
                {
                    return ping.Send(device.Ip ?? device.DomainName, PingTimeout).Status == IPStatus.Success;
                }
            }
            catch (PingException)
            {
                return false;
            }
        }
    }
}
