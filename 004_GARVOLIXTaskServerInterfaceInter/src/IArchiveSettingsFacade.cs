using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IArchiveSettingsFacade

    /// <summary>
    /// Contract for per-server archive recording settings.
    /// </summary>
    [ServiceContract]
    public interface IArchiveSettingsFacade
    {
        /// <summary>
        /// Взять или создать новый MarshalArchiveSettings в БД.
        /// </summary>
        /// <param name="configServerGuid">Guid сервера на котором всё это развернуть.</param>
        /// <returns>Настройки записи.</returns>
        [OperationContract]
        MarshalArchiveSettings GetOrCreate(Guid configServerGuid);

        /// <summary>
        /// АХТУНГ! Без обёртки по авторизации (для сохранения лучше 
        /// использовать Pure-версию!!!).
        ///
        /// Сохранить настройки в БД.
        /// </summary>
        /// <param name="settings">Настройки записи.</param>
        /// <returns>guid настроек.</returns>
        [OperationContract]
        Guid Save(MarshalArchiveSettings settings);
    }

    #endregion
}
