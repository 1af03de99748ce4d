/*
 * Reconnects a device and records the outcome as its status. The device is first saved as
 * NotAvailable. A reconnect is then started through the vendor factory and is not awaited. When it
 * finishes, its continuation saves Connected on a true result and NotAvailable otherwise. The same
 * reconnect is also sent to every active satellite server. Errors thrown before the handler
 * returns are reported as Error and rethrown as BusinessLogicException.
 */
using System;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeAll;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Domains.Factory;

namespace GARVOLIX.TaskServer.Handlers.Device
{
    public class DeviceReconnectServerHandler : ServerTaskHandlerBase<DeviceReconnectServerTask>
    {
        public override void Execute(DeviceReconnectServerTask task)
        {
            task.SetProgressForLongTerm(StageResult.Start);
            try
            {
                var perimeter = IoCServiceServer.Instance.Get<BusinessLogic.EntitySystemPerimeter.ISystemPerimeter>();
                var mDevice = perimeter.GetDevice(task.Device.Guid);

                // The status is saved as NotAvailable before reconnecting, so the device reads as
                // unavailable until the continuation writes the real result.
                SetStatus(mDevice, false, perimeter);
                var vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
                // Execute does not wait for this task, so End is reported before the reconnect
                // outcome is known. Failures inside the reconnect surface in the continuation,
                // outside the surrounding try block.
                vendorFactory.ReconnectDeviceAsync(mDevice.VendorId,
                                                  mDevice.ToConnectToDeviceInfo(),
                                                  null).ContinueWith(taskReconnect => SetStatus(mDevice, taskReconnect.Result, perimeter));
                foreach (var satelliteMetadata in SatelliteHolder.Instance.GetActiveSatellites())
                {
                    // Each active satellite gets its own reconnect request for the same device,
                    // and the returned call is not awaited.
                    NodeServerDeviceReconnectServerTask.RunAsync(satelliteMetadata.Value.ServerId, mDevice);
                }
            }
            catch (Exception ex)
            {
                task.SetProgressForLongTerm(StageResult.Error);
                // Only the message is carried over; the original exception type and stack are not
                // passed on.
                throw new BusinessLogicException(ex.Message);
            }
            task.SetProgressForLongTerm(StageResult.End);
        }
        private void SetStatus(MarshalDevice mDevice, bool result, BusinessLogic.EntitySystemPerimeter.ISystemPerimeter perimeter)
        {
            mDevice.Status = result ? MarshalDeviceStatuses.Connected : MarshalDeviceStatuses.NotAvailable;
            perimeter.UpdateStatus(mDevice);
        }
    }
}
