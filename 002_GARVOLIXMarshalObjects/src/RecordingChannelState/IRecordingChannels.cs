using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.RecordingChannelState
{
    /// <summary>
    /// One check batch: Server is where the check runs, and Channels lists every channel it must
    /// cover.
    /// </summary>
    public interface IRecordingChannels
    {
        /// <summary>
        /// Сервер на котором запущена задача проверки
        /// </summary>
        MarshalConfigServer Server { get; }
        /// <summary>
        /// Канала, которые должны быть проверены
        /// </summary>
        List<RecordingChannel> Channels { get; }
    }
}
