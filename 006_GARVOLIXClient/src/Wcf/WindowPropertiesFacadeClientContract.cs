/*
 * Client proxy that stores and loads window properties keyed by user, IP and workplace name,
 * forwarding each IWindowPropertiesFacade call through wrapper.Execute.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    public class WindowPropertiesFacadeClientContract : ClientContract<IWindowPropertiesFacade>,
        IWindowPropertiesFacade
    {
        public WindowPropertiesFacadeClientContract(NodeBaseMetadata server)
            : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "WindowPropertiesFacade"; }
        }

        /// <summary>
        /// Sends the whole list in one call and returns nothing, unlike Save, which sends a single
        /// item and returns a Guid.
        /// </summary>
        public void SaveAll(Guid user, string ip, string workplaceName, List<MarshalWindowProperties> mWindowsProperties)
        {
            wrapper.Execute(proxy => proxy.SaveAll(user, ip, workplaceName, mWindowsProperties));
        }

        /// <summary>
        /// Takes the same user, ip and workplaceName arguments that SaveAll receives.
        /// </summary>
        public List<MarshalWindowProperties> GetWindowProperties(Guid user, string ip, string workplaceName)
        {
            return wrapper.Execute(proxy => proxy.GetWindowProperties(user, ip, workplaceName));
        }

        public Guid Save(MarshalWindowProperties mWindowProperties)
        {
            return wrapper.Execute(proxy => proxy.Save(mWindowProperties));
        }
    }
}
