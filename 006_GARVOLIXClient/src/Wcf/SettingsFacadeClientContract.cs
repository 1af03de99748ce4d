/*
 * Client proxy for the device settings service. GetSettings reads a MarshalSettings for a device,
 * channel and template, and SetSettings sends values back. Both are forwarded unchanged through
 * wrapper.Execute to an endpoint whose name, DeviceSettingsFacade, differs from the class name.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    public class SettingsFacadeClientContract : ClientContract<ISettingsFacade>, ISettingsFacade
    {
        public SettingsFacadeClientContract(NodeBaseMetadata server) : base(server, System.ServiceModel.TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "DeviceSettingsFacade"; }
        }

        public MarshalSettings GetSettings(Guid deviceGuid, Guid channelGuid, Guid templateGuid)
        {
            return wrapper.Execute(proxy => proxy.GetSettings(deviceGuid, channelGuid, templateGuid));
        }

        /// <summary>
        /// Установка параметров.
        /// </summary>
        public MarshalSetResult SetSettings(Guid deviceGuid, IEnumerable<int> channelNumbers, Guid templateGuid,
            IDictionary<string, string> paramsCollection = null)
        {
            // A null paramsCollection is forwarded as null rather than replaced with an empty
            // dictionary. Channels are given by number here, whereas GetSettings takes a channel
            // Guid.
            return wrapper.Execute(proxy => proxy.SetSettings(deviceGuid, channelNumbers, templateGuid, paramsCollection));
        }
    }
}
