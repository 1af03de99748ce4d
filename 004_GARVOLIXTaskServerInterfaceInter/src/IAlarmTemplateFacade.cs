/*
 * WCF contract for reading and saving alarm templates. Templates are looked up by their own Guid,
 * or through GetByAlarmGuid by an alarm Guid.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Alarm;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IAlarmTemplateFacade

	[ServiceContract]
	public interface IAlarmTemplateFacade
	{
		[OperationContract]
		List<MarshalTemplate> GetAll();

		[OperationContract]
		Guid Save(MarshalTemplate mTemplate);

		[OperationContract]
		MarshalTemplate GetByGuid(Guid guid);

		/// <summary>
		/// Takes only the name, with no Guid of the entity being checked, unlike the alarm rule
		/// facade's CheckUniqueName.
		/// </summary>
		[OperationContract]
		bool CheckUniqueName(string name);

		[OperationContract]
		List<MarshalTemplate> GetByAlarmGuid(Guid guid);

		/// <summary>
		/// Проверить существует ли указанный guid в списке шаблона
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		[OperationContract]
		bool IsExist(Guid guid);
	}

	#endregion
}
