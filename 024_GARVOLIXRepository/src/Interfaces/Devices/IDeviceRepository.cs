/*
 * Device repository with lookups by server Guid, device Guid, or IP and port, optionally narrowed
 * by node Guid, plus existence checks by address or domain name within a server.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;
namespace GARVOLIX.Repository.Interfaces.Devices
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IDeviceRepository : IRepository<MarshalDevice>
    {

        bool HasForServer(Guid serverGuid);

        List<Guid> GetServersGuids();

        List<MarshalDevice> GetByServerGuid(Guid serverGuid);

        MarshalDevice GetDeviceByGuid(Guid guid);

        List<MarshalDevice> GetDevices(string ip, int port);

        MarshalDevice GetDevice(string ip, int port, Guid guidNode);

        MarshalDevice GetDevice(string ip, int port);

        List<string> GetServerIds(string ip, int port);

        Guid Exist(string ip, int port, Guid serverGuid);

        Guid ExistByDomainName(string domainName, int port, Guid serverGuid);

        bool IsExist(Guid deviceGuid);
    }
}
