using System;


namespace GARVOLIX.PluginCore.Info.Ptz
{
    /// <summary>
    /// Настройка работы PTZ
    /// </summary>
    [Serializable]
    public class PtzMoveOperationInfo : BaseInfo
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Режим во время которого выполняется операция PTZ
        /// </summary>
        public PtzParams Command { get; private set; }

        /// <summary>
        /// True - запустить, false - остановить
        /// </summary>
        public bool IsStart { get; private set; }
        
        /// <summary>
        /// Настройка работы PTZ
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="command">Режим во время которого выполняется операция PTZ</param>
        /// <param name="isStart">True - запустить, false - остановить</param>
        public PtzMoveOperationInfo(DeviceInfo deviceInfo, int channelNumber, PtzParams command, bool isStart)
            : base(deviceInfo)
        {
            // A stop also uses this type, with IsStart false, so a stop request still carries a
            // Command. Neither channel nor command is checked here.
            ChannelNumber = channelNumber;
            Command = command;
            IsStart = isStart;
        }
    }
}
