using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IDeviceFacade

    /// <summary>
    /// Devices. Adds server, perimeter and password operations to the generic CRUD.
    /// </summary>
    [ServiceContract]
    public interface IDeviceFacade : IFacadeBase<MarshalDevice>
    {
        /// <summary>
        /// Exposed as "GetServersForDevice" to avoid a name clash in the service description.
        /// </summary>
        [OperationContract(Name = "GetServersForDevice")]
        List<MarshalConfigServer> GetServers(MarshalDevice device);

        [OperationContract]
        void RemoveDevices(List<MarshalDevice> devices);

        /// <summary>
        /// Tests the device against the perimeter of the current user.
        /// </summary>
        [OperationContract]
        bool InPerimeter(MarshalDevice device);

        /// <summary>
        /// Забрать все пароли от камер по умолчанию
        /// </summary>
        [OperationContract]
        List<MarshalDevicePassword> GetDefaultPasswordForDevices();

        /// <summary>
        /// Сохранить пароли на камеры по умолчанию
        /// </summary>
        /// <param name="passwords">Пароли на камеры</param>
        [OperationContract]
        void SaveDefaultPasswordForDevices(List<MarshalDevicePassword> passwords);

        /// <summary>
        /// Проверить принадлежит ли камера Уровню польтзователя для котророго мы получаем даные об устройствах
        /// </summary>
        /// <param name="deviceGuid">GUID карем</param>
        /// <param name="serverId">Server id сервера к котороу привязана камерам</param>
        [OperationContract]
        bool InPerimeterServer(Guid deviceGuid, string serverId);

        /// <summary>
        /// Забрать все устройства по server id
        /// </summary>
        [OperationContract(Name = "GetAllByServer")]
        List<MarshalDevice> GetAll(string serverId);

        /// <summary>
        /// Returns the device as stored by the server. The caller should use that result instead of
        /// the object it sent.
        /// </summary>
        [OperationContract]
        MarshalDevice ManualAddDevice(MarshalDevice newDevice);

        /// <summary>
        /// Проверить существует ли камера по заданному GUID
        /// </summary>
        [OperationContract]
        bool IsExist(Guid deviceGuid);
    }
    #endregion
}
