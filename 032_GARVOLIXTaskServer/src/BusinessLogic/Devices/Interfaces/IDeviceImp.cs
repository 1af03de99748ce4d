using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces
{
    /// <summary>
    /// Device operations used inside the business layer, combining the device facade and the
    /// generic base facade.
    /// </summary>
    internal interface IDeviceImp : IDeviceFacade, IFacadeBase<MarshalDevice>
    {
        /// <summary>
        /// Load device and child elements (channels, vendor)
        /// </summary>
        /// <param name="guid">Device id.</param>
        /// <param name="isLoadChannels">if true, load channels</param>
        /// <returns>MarshalDevice</returns>
        MarshalDevice GetByGuid(Guid guid, bool isLoadChannels = true);

        /// <summary>
        /// More than one device can share an IP and port, one per server, so a list is returned.
        /// </summary>
        List<MarshalDevice> GetDevices(string ip, int port);

        /// <summary>
        /// Ids of the servers that hold a device at this IP and port.
        /// </summary>
        List<string> GetServerIds(string ip, int port);

        MarshalVendor GetVendor(Guid deviceId);

        bool HasForServer(Guid serverGuid);

        List<Guid> GetServersGuids();

        List<MarshalDevice> GetDeviceByServerId(string serverId);

        /// <summary>
        /// The server id is what narrows an IP and port to a single device.
        /// </summary>
        MarshalDevice GetDevice(string ip, int port, string serverId);

        string GetDeviceName(string ip, int port);

        bool UseRtspConnection(string ip, int port);

        /// <summary>
        /// Returns the GUID of a matching device on the given server; the return is a GUID rather
        /// than a bool so callers get the match itself.
        /// </summary>
        Guid Exist(String ip, Int32 port, Guid serverGuid);

        /// <summary>
        /// проверяет, существует ли в системе устройство с переданными входными параметрами
        /// </summary>
        /// <param name="domainName"></param>
        /// <param name="port"></param>
        /// <param name="serverGuid"></param>
        /// <returns></returns>
        Guid ExistByDomainName(string domainName, int port, Guid serverGuid);
    }
}
