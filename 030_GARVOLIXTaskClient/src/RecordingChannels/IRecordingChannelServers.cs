using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.RecordingChannelState;
using GARVOLIX.TaskClient.RecordingChannels.RecordingChannelEventArgs;

namespace GARVOLIX.TaskClient.RecordingChannels
{
    /// <summary>
    /// Интерфейс для обновления состояния записываемых каналов на сервере
    /// </summary>
    public interface IRecordingChannelServers
    {
        /// <summary>
        /// Обновить записываемый канал
        /// </summary>
        void Update(IRecordingChannels recordingChannel, IRecordingChannels preRecordingChannel);

        /// <summary>
        /// Записывается ли канал по любому типу
        /// </summary>
        bool IsAnyTypeRecording(string serverId, Guid guid);

        /// <summary>
        /// Получить типы записи канала
        /// </summary>
        List<MarshalRecordEventType> GetTypes(string serverId, Guid guid);

        /// <summary>
        /// Событие, вызываемое при изменении rule канала
        /// </summary>
        event EventHandler<RecordingChannelChangedEventArgs> OnRecordingChannelChanged;

        /// <summary>
        /// Событие, вызываемое при планировании начала записи (за N сек)
        /// </summary>
        event EventHandler<RecordingChannelChangedEventArgs> OnPreRecordingChannelChanged;
    }
}
