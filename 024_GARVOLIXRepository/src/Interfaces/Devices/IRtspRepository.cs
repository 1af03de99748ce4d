/*
 * Repository for RTSP entries, adding a lookup that returns a List for one channel Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Devices
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IRtspRepository : IRepository<MarshalRtsp>
    {
        List<MarshalRtsp> FindByChannelGuid(Guid channel);
    }
}
