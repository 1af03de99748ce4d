/*
 * Repository for channel pre-record settings, adding a lookup by channel Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Devices
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IChannelPreRecordSettingsRepository : IRepository<MarshalChannelPreRecordSettings>
    {
        MarshalChannelPreRecordSettings GetByChannelGuid(Guid channelGuid);
    }
}
