using System;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.PluginCore.Info
{
    /// <summary>
    /// Описывает поток на устройстве
    /// </summary>
    [Serializable]
    public class StreamInfo
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Тип видеопотока
        /// </summary>
        public StreamTypes Type { get; private set; }

        /// <summary>
        /// Признак, разрешения записи звука
        /// </summary>
        public bool IsEnableSound { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="type">Тип видеопотока</param>
        /// <param name="isEnableSound">Признак, разрешения записи звука</param>
        public StreamInfo(int channelNumber, StreamTypes type, bool isEnableSound)
        {
            // Values are kept as given; the channel number is not range-checked.
            ChannelNumber = channelNumber;
            Type = type;
            IsEnableSound = isEnableSound;
        }

        /// <summary>
        /// Сравнение объектов
        /// </summary>
        /// <param name="obj">Объект для сравнения</param>
        /// <returns>Эквивалентны ли объекты</returns>
        public override bool Equals(object obj)
        {
            var otherInfo = obj as StreamInfo;

            if (otherInfo == null) return false;
            // IsEnableSound is left out, so a stream with and without sound counts as the same
            // stream in sets and dictionaries.
            return (ChannelNumber == otherInfo.ChannelNumber) && (Type == otherInfo.Type);
        }

        /// <summary>
        /// Получить хэш код объекта
        /// </summary>
        /// <returns>Хэш код объекта</returns>
        public override int GetHashCode()
        {
            // Hash uses only channel and type, matching Equals; XOR with the type's hash keeps it
            // consistent for equal objects.
            return ChannelNumber.GetHashCode() ^ Type.GetHashCode() ^ GetType().GetHashCode();
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>Строковое представление экземпляра класса</returns>
        public override string ToString()
        {
            // The format resource takes the channel as {0} and the stream type as {1}.
            return String.Format(PluginCoreResources.StreamInfo_ChannelStreamType, ChannelNumber, Type);
        }
    }
}
