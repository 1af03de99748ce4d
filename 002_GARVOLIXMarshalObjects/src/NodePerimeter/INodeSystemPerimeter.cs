using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;

namespace GARVOLIX.MarshalObjects.NodePerimeter
{
    /// <summary>
    /// Cache of devices and channels, with lookups by guid or by server id plus guid. Lookups made
    /// before IsLoaded is true, or before OnLoaded fires, can miss entries that are not yet cached.
    /// Add with isRaiseEventAdd set to false, and UpdateStatus, change the cache without notifying
    /// subscribers.
    /// </summary>
    public interface INodeSystemPerimeter
    {
        /// <summary>
        /// Загружен ли perimeter
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// Загрузка всех устройств и каналов в локальное кеширование 
        /// </summary>
        void Load(bool isNeedConnected = true, Func<List<MarshalDevice>> actionLoad = null);
        /// <summary>
        /// Добавление устройства в локальное кеширование
        /// </summary>
        /// <param name="device">Устройство</param>
        /// <param name="isRaiseEventAdd">Необходимо ли поднимать событие добавления устройства</param>
        void Add(MarshalDevice device, bool isRaiseEventAdd = true);

        /// <summary>
        /// Обновление системного пирметра
        /// </summary>
        /// <param name="perimeter">Содержит информацию с устройствами, которые были добавлены/удалены из системного перемтрра</param>
        void Update(MarshalPerimeter perimeter);

        /// <summary>
        /// Обновление перемтера по каналу
        /// </summary>
        /// <param name="mEntity"></param>
        void Update(MarshalChannel mEntity);
        /// <summary>
        /// Обновление перемтера по устройству
        /// </summary>
        /// <param name="mEntity"></param>
        void Update(MarshalDevice mEntity);
        /// <summary>
        /// Удаление устройство из кеширования
        /// </summary>
        /// <param name="device">Удаление устройства из кеширования</param>
        void Remove(MarshalDevice device);

        /// <summary>
        /// Обновление состояния устройства без вызова событий
        /// </summary>
        /// <param name="device">Устройств</param>
        void UpdateStatus(MarshalDevice device);
        /// <summary>
        /// Получение устройства по уникальным параметрам
        /// </summary>
        /// <param name="serverId">Строковый идентификатор сервера</param>
        /// <param name="guid">Guid устройства</param>
        /// <returns>Если существует возвращает устройство, иначе null</returns>
        MarshalDevice GetDevice(string serverId, Guid guid);
        /// <summary>
        /// Получение списка всех устройств
        /// </summary>
        /// <returns>Возвращает список устройств</returns>
        List<MarshalDevice> GetDevices();
       
        /// <summary>
        /// Only the devices of one server. serverId is the same string id that GetDevice takes.
        /// </summary>
        List<MarshalDevice> GetDevices(string serverId);
        /// <summary>
        /// Получение канала по уникальному идентификатору
        /// </summary>
        /// <param name="guid">Guid канала</param>
        /// <returns>получение мимимальной информации о канале</returns>
        MarshalChannel GetChannel(Guid guid);
        /// <summary>
        /// Looks the channel up within one server only, using the same server id as GetDevice.
        /// </summary>
        MarshalChannel GetChannel(string serverId, Guid guid);


        /// <summary>
        /// Необходимо вызвать событие при обновлении системного периметра
        /// </summary>
        event EventHandler<PerimeterChangedEventArgs> OnPerimeterChanged;

        /// <summary>
        /// На пермиетре канал был обновлен, добавлен, удален
        /// </summary>
        event EventHandler<PerimeterChannelChangedEventArgs> OnPerimeterChannelChanged;
        /// <summary>
        /// Изменение статуса устройства
        /// </summary>
        event EventHandler<PerimeterDeviceStatusChangedEventArgs> OnPerimeterDeviceStatusChanged;
        /// <summary>
        /// Событие при первоначальной загрузке перемтера
        /// </summary>
        event EventHandler OnLoaded;
    }
}
