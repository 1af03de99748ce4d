/*
 * Asks the vendor factory, resolved from the IoC container, to reconnect the task's device, keyed
 * by the device's vendor id and using connection info built from the device. Any exception,
 * including one from a missing device, becomes a BusinessLogicException carrying only the original
 * message.
 */
using System;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeAll;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Domains.Factory;

namespace GARVOLIX.TaskServer.Handlers.Nodes.All
{
    public class NodeServerDeviceReconnectServerHandler : ServerTaskHandlerBase<NodeServerDeviceReconnectServerTask>
    {
        /// <summary>
        /// Основной метод обработчика переподключения сервер-устройство
        /// </summary>
        public override void Execute(NodeServerDeviceReconnectServerTask task)
        {
            try
            {
                MarshalDevice mDevice = task.Device;
                IVendorFactory factory = IoCServiceServer.Instance.Get<IVendorFactory>();

                // The call's return value is ignored, so Execute returns without waiting on it.
                factory.ReconnectDeviceAsync(mDevice.VendorId, mDevice.ToConnectToDeviceInfo());
            }
            catch (Exception error)
            {
                throw new BusinessLogicException(error.Message);
            }
        }
    }
}
