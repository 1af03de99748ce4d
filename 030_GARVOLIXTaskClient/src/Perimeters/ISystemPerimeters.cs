using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.NodePerimeter;
using GARVOLIX.TaskClient.Perimeters.PerimeterEventArgs;

namespace GARVOLIX.TaskClient.Perimeters
{
    /// <summary>
    /// Интерфейс для работы с Perimeters
    /// </summary>
    public interface ISystemPerimeters : INodeSystemPerimeter
    {
        /// <summary>
        /// Загрузить набор каналов
        /// </summary>
        System.Threading.Tasks.Task LoadAsync(Func<List<MarshalDevice>> actionLoad);

        /// <summary>
        /// Проверить, получает ли producer сервера serverId хотя бы один поток из списка channels  
        /// </summary>
        bool HasChannel(string serverId, List<Guid> channels);

        /// <summary>
        /// Обновить статус канала
        /// </summary>
        void UpdateStatus(Guid channel, MarshalStreamTypes streamType, StreamStatus status);

        /// <summary>
        /// Событие, вызываемое при изменении в коллекции
        /// </summary>
        event EventHandler<PerimeterStreamStatusChangedEventArgs> OnPerimeterStreamStatusChanged;
    }

    /// <summary>
    /// Статусы канала
    /// </summary>
    public enum StreamStatus
    {
        /// <summary>
        /// Values start at 1, so a default (zero) StreamStatus matches none of the named members;
        /// check for it explicitly wherever a status may be left unset.
        /// </summary>
        Inactive = 1,
        Active = 2,
        VideoTimeoutFault = 3,
        TryConnecting = 4
    }
}
