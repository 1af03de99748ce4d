using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IGroupTemplatesFacade

    /// <summary>
    /// Group configuration templates and the per-target status of applying them.
    /// </summary>
    [ServiceContract]
	public interface IGroupTemplatesFacade
	{
		/// <summary>Взять все типы обработчиков конфигурации групповых операций для пользовательского интерфейса.</summary>
		[OperationContract]
		IEnumerable<MarshalGroupTemplateType> GetGroupTemplateTypes();

		/// <summary>Сохранить шаблон конфигурации.</summary>
		/// <param name="newTemplate">Новый шаблон.</param>
		/// <returns>Заполненный прообраз.</returns>
		[OperationContract]
		MarshalGroupTemplate SaveTemplate(MarshalGroupTemplate newTemplate);

		/// <summary>Взять шаблон по кеу.</summary>
		/// <param name="templateGuid">Guid шаблона.</param>
		[OperationContract]
		MarshalGroupTemplate GetTemplate(Guid templateGuid);

		/// <summary>Получить статусы обработки конфигурации по указанному объекту конфигурации.</summary>
		/// <param name="templateTypeGuid">Guid типа шаблона.</param>
		/// <param name="targets">Guid'ы объектов конфигурации, которые задействованы в изменении.</param>
		/// <returns>Список статусов к редактируемым устройствам и серверам.</returns>
		[OperationContract]
		IEnumerable<MarshalTemplateApplyStatusInfo> GetStatuses(Guid templateTypeGuid, IEnumerable<Guid> targets);

		/// <summary>Старт обработки.</summary>
		/// <param name="targetGuid">Guid объекта конфигурации, которого изменяем.</param>
		/// <param name="templateGuid">Guid шаблона, по которому происходит изменение.</param>
		/// <param name="description">Описание статуса.</param>
		/// <returns>Guid созданного статуса конфигурации.</returns>
		[OperationContract]
		Guid StatusStart(Guid targetGuid, Guid templateGuid, string description = null);

		/// <summary>Обновить статус конфигурации.</summary>
		/// <param name="statusGuid">Guid статуса.</param>
		/// <param name="newStatus">Новое значение.</param>
		/// <param name="description">Новое описание ошибки (только для ошибок).</param>
		[OperationContract]
		void StatusUpdate(Guid statusGuid, ApplicationStatus newStatus, string description = null);
    }
    #endregion
}
