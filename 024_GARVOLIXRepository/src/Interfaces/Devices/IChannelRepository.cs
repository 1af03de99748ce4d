/*
 * Channel repository with queries by device, existence and record-folder checks, and helpers that
 * set schedule or record folder and remove surveillance grid or record-file links per channel.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;
using System;

namespace GARVOLIX.Repository.Interfaces.Devices
{
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Repository.Interfaces.Utils;

    /// <summary>
    /// Интерфейс репозитория для работы с МО канала
    /// </summary>
    public interface IChannelRepository : IRepository<MarshalChannel>
    {
        /// <summary>
        /// GetChannels and GetByDeviceGuid both take a device Guid; the first returns IEnumerable,
        /// the second a List.
        /// </summary>
        IEnumerable<MarshalChannel> GetChannels(Guid deviceGuid);

        void SetScheduleId(MarshalChannel mChannel);

        List<MarshalChannel> GetByDeviceGuid(Guid deviceGuid);

        void DeleteSurvGridLink(Guid guidChannel);

        /// <summary>
        /// Takes a server configuration object together with a list of Guids and returns a bool.
        /// </summary>
        bool HasAnyChannels(MarshalConfigServer server, List<Guid> list);
        void RemoveLinkedRecordFiles(Guid channelGuid);
        bool IsExist(Guid guid);

        List<MarshalChannel> GetAllWithoutRecordFolder(Guid configServerGuid);

        void SetRecordFolder(MarshalChannel mEntity);
    }
}
