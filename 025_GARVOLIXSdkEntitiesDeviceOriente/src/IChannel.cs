using System;
using System.Collections.Generic;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Канал устройства
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// Уникальный GUID канала
        /// </summary>
        Guid ChannelGuid { get; }

        /// <summary>
        /// Номер канала на устройстве
        /// </summary>
        int ChannelNumber { get; }

        /// <summary>
        /// Имя канала
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Устройство, которому принадлежит канал
        /// </summary>
        IDevice CoupledDevice { get; }

        /// <summary>
        /// Потоки канала
        /// </summary>
        IEnumerable<IStream> Streams { get; }

        /// <summary>
        /// Тип потока, который пишется в архив
        /// </summary>
        StreamTypes RecordStreamType { get; }

        int MaxPresetIndex { get; }

        int MaxTourIndex { get; }
    }
}
