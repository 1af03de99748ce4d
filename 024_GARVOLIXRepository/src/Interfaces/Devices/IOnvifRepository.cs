/*
 * Repository for ONVIF entries, adding a single lookup by device Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Devices
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IOnvifRepository : IRepository<MarshalOnvif>
    {
        MarshalOnvif FindByDeviceGuid(Guid deviceGuid);
    }
}
