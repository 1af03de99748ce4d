using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.Exceptions;

namespace GARVOLIX.TaskClient.Tasks.Events
{
    /// <summary>
    /// Событие - открыть окно настроек
    /// </summary>
    [Serializable]
    public class OpenSettingsWindowEvent : EventDataBase
    {
        #region ID

        /// <summary>Идентификатор класса события</summary>
        public new const string ID = "OpenSettingsWindowEvent";

        #endregion

        #region Инициализация

        /// <summary>
        /// Конструктор
        /// </summary>
        public OpenSettingsWindowEvent()
            : base(ID)
        {

        }

        #endregion

        #region Сериализация

        /// <summary>Сериализация</summary>
        protected OpenSettingsWindowEvent(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }


    /// <summary>
    /// Открытие экрана с видеопотоком
    /// </summary>
    [Serializable]
    public class PlayerTabChanged : EventDataBase
    {
        /// <summary>
        /// Идентификатор события
        /// </summary>
        new public const string ID = "PlayerTabChanged";

        /// <summary>
        /// Открываемый экран
        /// </summary>
        public int IndexTab;

        /// <summary>
        /// Инициализация 
        /// </summary>
        /// <param name="indexTab">Идекс вкладки</param>
        public PlayerTabChanged(int indexTab)
            : base(ID)  
        {
            IndexTab = indexTab;
        }

        #region Сериализация

        /// <summary>
        /// Here the event's own field is written before the base data. DeserializeInternal must
        /// keep this same order.
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // IndexTab is written as a 32-bit integer with no range check. Any int value,
            // including a negative one, goes through unchanged.
            bw.Write(IndexTab);
            base.SerializeInternal(bw);
        }

        protected PlayerTabChanged(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            // It is read before the base data, in the same order it was written.
            IndexTab = br.ReadInt32();
            base.DeserializeInternal(br);
        }

        #endregion
    }

    /// <summary>
    /// Передача фильтра для каналов
    /// </summary>
    [Serializable]
    public class PlayerFilterChannel : EventDataBase
    {
        /// <summary>
        /// Идентификатор события
        /// </summary>
        new public const string ID = "PlayerFilterChannel";

        /// <summary>
        /// Фильтр каналов
        /// </summary>
        public List<Guid> Channels;

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="channels">Фильтр</param>
        public PlayerFilterChannel(List<Guid> channels)
            : base(ID)
        {
            Channels = channels;
        }

        #region Сериализация
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Channels must not be null here, because Count is read directly. An empty list writes
            // only a count of 0.
            bw.Write(Channels.Count);
            foreach (var id in Channels)
            {
                // The Guids follow the count one by one. For example, three channels give a count
                // of 3 and then three Guids.
                bw.Write(id);
            }           
            // The base data comes after the channel list, and the reader takes it in the same
            // place.
            base.SerializeInternal(bw);
        }

        protected PlayerFilterChannel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            // The count tells how many Guids to read. A count of 0 reads none.
            var count = br.ReadInt32();
            // A new list is always created, so after deserialization Channels is never null, even
            // when it is empty.
            Channels = new List<Guid>();
            for (int i = 0; i < count; i++)
            {
                Channels.Add(br.ReadGuid());
            }
            base.DeserializeInternal(br);
        }
        #endregion
    }

    /// <summary>
    /// Событие - найдено устройство периметра
    /// </summary>
    [Serializable]
    public class PerimeterDeviceFound : EventDataBase
    {
        #region Конфигурация

        /// <summary>Идентификатор события</summary>
        public new const string ID = "PerimeterDeviceFound";

        /// <summary>
        /// Конфигурация сервера
        /// </summary>
        public MarshalConfigServer Server;

        /// <summary>
        /// Конфигурация устройства периметра
        /// </summary>
        public MarshalDevice Device;

        #endregion

        #region Инициализация

        /// <summary>
        /// Конструктор
        /// </summary>
        public PerimeterDeviceFound(MarshalConfigServer server, MarshalDevice device)
            : base(ID)
        {
            Server = server;
            Device = device;
        }

        #endregion

        #region Сериализация

        /// <summary>Сериализация</summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Server is written before Device, and then the base data follows. DeserializeInternal
            // reads them back in this same order.
            bw.WriteObject(Server);
            bw.WriteObject(Device);
            base.SerializeInternal(bw);
        }

        /// <summary>Сериализация</summary>
        protected PerimeterDeviceFound(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Десериализация
        /// </summary>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            // The reads mirror SerializeInternal: Server first, then Device, and the base data
            // last.
            Server = br.ReadObject<MarshalConfigServer>();
            Device = br.ReadObject<MarshalDevice>();

            base.DeserializeInternal(br);
        }

        #endregion
    }

    /// <summary>
    /// Событие - окончание поиска устройств периметра
    /// </summary>
    [Serializable]
    public class PerimeterDeviceFoundStop : EventDataBase
    {
        #region Конфигурация

        /// <summary>Идентификатор события</summary>
        public new const string ID = "PerimeterDeviceFoundStop";

        #endregion

        #region Инициализация

        /// <summary>
        /// Конструктор
        /// </summary>
        public PerimeterDeviceFoundStop()
            : base(ID)
        {
        }

        #endregion

        #region Сериализация

        /// <summary>Сериализация</summary>
        protected PerimeterDeviceFoundStop(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
