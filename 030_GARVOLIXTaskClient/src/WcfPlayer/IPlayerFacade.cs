using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.Helpers;

namespace GARVOLIX.TaskClient.WcfPlayer
{
    /// <summary>
    /// Интерфейс IPlayerFacade контракта
    /// </summary>
    [ServiceContract]
    public interface IPlayerFacade : ISeparateProcessFacade
    {
        /// <summary>
        /// Задать фильтр каналов при открытии тревоги в другом мониторе
        /// </summary>
        [OperationContract]
        void SetFilterChannels(List<Guid> channels);
    }
}
