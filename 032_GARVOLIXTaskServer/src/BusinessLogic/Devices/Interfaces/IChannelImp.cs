using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces
{
    /// <summary>
    /// Interface for devices (channels)
    /// </summary>
    internal interface IChannelImp : IChannelFacade
    {
        /// <summary>
        /// Load channel with child elements (device, configServer)
        /// </summary>
        /// <param name="guid">Channel id.</param>
        /// <param name="isLoadChild">Load or not child elements</param>
        /// <returns>MarshalChannel</returns>
        MarshalChannel GetByGuid(Guid guid, bool isLoadChild = true);

        /// <summary>
        /// Delete from juncture table survGridId and channelId.
        /// </summary>
        /// <param name="guidChannel">Channel id/.</param>
        /// <returns></returns>
        void DeleteSurvGridLink(Guid guidChannel);

        /// <summary>
        /// Determines whether [has any channels] [the specified server].
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        bool HasAnyChannels(MarshalConfigServer server, List<Guid> list);

        /// <summary>
        /// Получить весь список каналов с базовыми полями и получением вендера
        /// </summary>
        /// <returns>список каналов</returns>
        List<MarshalChannel> GetAllQuickLoad();

        /// <summary>
        /// Получить список каналов без заполненной папки архива
        /// </summary>
        /// <returns>cписок каналов</returns> 
        List<MarshalChannel> GetAllWithoutRecordFolder(Guid configServerGuid);

        /// <summary>
        /// Получить список каналов по списку каналов
        /// </summary>
        /// <param name="channelGuids">cписок идентификаторов каналов</param>
        /// <returns>cписок каналов</returns>
        List<MarshalChannel> GetAllByChannels(List<Guid> channelGuids);

        /// <summary>
        /// определяет, существует ли сущность такая
        /// </summary>
        /// <param name="guid">guid сущности</param>
        /// <returns></returns>
        bool IsExist(Guid guid);
    }
}
