using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.NodePerimeter;

namespace GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter
{
    /// <summary>
    /// Синхронизированная система со всеми сервисами
    /// Предоставляет полные данные о состоянии системы в любое время
    /// </summary>
    public interface ISystemPerimeter : INodeSystemPerimeter
    {
        /// <summary>
        /// Device lookup in the synchronized in-memory view of the system.
        /// </summary>
        MarshalDevice GetDevice(Guid guid);

        /// <summary>
        /// Finds a channel of the device with this GUID by its channel number.
        /// </summary>
        MarshalChannel GetChannelByNumber(Guid guid, int number);

        /// <summary>
        /// проверить на существование элемента
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool Exist(string ip, int port);
    }
}
