/*
 * Client-side proxy for the device service contract on one server node. Every operation builds a
 * lambda around the proxy method of the same name and runs it through the inherited wrapper's
 * Execute. Arguments are passed along as given, and results come back exactly as the server
 * returns them. Nothing is cached or checked here, so every call is a separate round trip to the
 * server.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    /// <summary>
    /// Proxy for device calls on the node given at construction.
    /// </summary>
    public class DeviceFacadeClientContract : ClientContract<IDeviceFacade>, IDeviceFacade
    {
        /// <summary>
        /// The server metadata and buffered transfer mode are handed to the base class, which owns
        /// the connection this instance uses.
        /// </summary>
        public DeviceFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered)
        {
        }

        /// <summary>
        /// The override gives the base class the endpoint name for this contract; it has to match
        /// the name the server-side configuration uses for the device service.
        /// </summary>
        protected override string WcfEndpointName
        {
            get { return "DeviceFacade"; }
        }

        public List<MarshalDevice> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        public MarshalDevice GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        public Guid Save(MarshalDevice mEntity)
        {
            return wrapper.Execute(proxy => proxy.Save(mEntity));
        }

        public void Save(List<MarshalDevice> list)
        {
            wrapper.Execute(proxy => proxy.Save(list));
        }

        /// <summary>
        /// The device object goes to the server as the argument, and the list of server
        /// configurations the server builds for it comes back.
        /// </summary>
        public List<MarshalConfigServer> GetServers(MarshalDevice device)
        {
            return wrapper.Execute(proxy => proxy.GetServers(device));
        }

        public void RemoveDevices(List<MarshalDevice> devices)
        {
            wrapper.Execute(proxy => proxy.RemoveDevices(devices));
        }

        public bool InPerimeter(MarshalDevice device)
        {
            return wrapper.Execute(proxy => proxy.InPerimeter(device));
        }

        /// <summary>
        /// Default passwords are read and written as a list in one call each;
        /// SaveDefaultPasswordForDevices sends the whole list the caller passes.
        /// </summary>
        public List<MarshalDevicePassword> GetDefaultPasswordForDevices()
        {
            return wrapper.Execute(proxy => proxy.GetDefaultPasswordForDevices());
        }

        public void SaveDefaultPasswordForDevices(List<MarshalDevicePassword> passwords)
        {
            wrapper.Execute(proxy => proxy.SaveDefaultPasswordForDevices(passwords));
        }

        /// <summary>
        /// Unlike InPerimeter, this check sends only the device's Guid and a server id string, not
        /// the whole device object.
        /// </summary>
        public bool InPerimeterServer(Guid deviceGuid, string serverId)
        {
            return wrapper.Execute(proxy => proxy.InPerimeterServer(deviceGuid, serverId));
        }

        /// <summary>
        /// An overload of GetAll that sends a server id string along; the parameterless GetAll
        /// above sends nothing.
        /// </summary>
        public List<MarshalDevice> GetAll(string serverId)
        {
            return wrapper.Execute(proxy => proxy.GetAll(serverId));
        }

        /// <summary>
        /// The device returned is the one the server sends back, not the newDevice argument, so
        /// callers should use the return value.
        /// </summary>
        public MarshalDevice ManualAddDevice(MarshalDevice newDevice)
        {
            return wrapper.Execute(proxy => proxy.ManualAddDevice(newDevice));
        }

        public bool IsExist(Guid deviceGuid)
        {
            return wrapper.Execute(proxy => proxy.IsExist(deviceGuid));
        }
    }
}
