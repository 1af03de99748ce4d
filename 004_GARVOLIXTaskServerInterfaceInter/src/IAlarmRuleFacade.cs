using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Alarm;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IAlarmRuleFacade
	
	/// <summary>
	/// Contract for alarm rules and for the channel guard state that rules act on.
	/// </summary>
	[ServiceContract]
	public interface IAlarmRuleFacade 
	{
		[OperationContract]
		List<MarshalAlarmRule> GetAll();
		
		/// <summary>
		/// Works alongside GetAll and returns the same element type, but is a separate wire
		/// operation.
		/// </summary>
		[OperationContract]
		List<MarshalAlarmRule> GetExternalAll();
		
		[OperationContract]
		Guid Save(MarshalAlarmRule mRule);
		
		[OperationContract]
		MarshalAlarmRule GetByGuid(Guid guid);

		[OperationContract]
		bool IsScheduleUsedInRules(Guid scheduleGuid);

        /// <summary>
        /// Each entry maps one rule to another. The key and value roles are set by the server
        /// implementation.
        /// </summary>
        [OperationContract]
        Dictionary<MarshalAlarmRule, MarshalAlarmRule> GetTwiceAlarmRules(List<MarshalAlarmRule> alarmRules);

		/// <summary>
		/// WCF operation names must be unique, so this Save overload is exposed as "SaveAll". The
		/// other Save keeps its method name.
		/// </summary>
		[OperationContract(Name = "SaveAll")]
		void Save(List<MarshalAlarmRule> alarmRules);

		#region Security

		/// <summary>
		/// Поменять состояние охраны в канале выполнением правил.
		/// </summary>
		/// <param name="channelGuid">Guid канала охраны.</param>
		/// <param name="isCreate">Создать или изменить охрану.</param>
		[OperationContract]
		void SecuritySave(Guid channelGuid, bool isCreate);

		/// <summary>
		/// Поменять состояние охраны в канале выполнением правил.
		/// </summary>
		/// <param name="channel">Канал охраны</param>
		/// <param name="isCreate">Создать или изменить охрану.</param>
		[OperationContract(Name = "SecuritySaveByMarshal")]
		void SecuritySave(MarshalChannel channel, bool isCreate);

		/// <summary>
		/// Эмулировать событие Alarm включения/выключения канала. Используется как событие охраны в БП только.
		/// </summary>
		/// <param name="channelGuid">Guid канала.</param>
		/// <param name="isSet">Включить или выключить.</param>
		[OperationContract]
		void AlarmSetChannel(Guid channelGuid, bool isSet);

		/// <summary>
		/// Получить состояние охраны канала.
		/// </summary>
		/// <param name="channelGuid">Guid канала.</param>
		/// <returns>true - на охране, false - не на охране.</returns>
		[OperationContract]
		bool IsSecurityOnGuard(Guid channelGuid);

		/// <summary>
		/// Проверка имени на уникальность, при условии, что даная сущность будет иметь guid равный переданному
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="guid">GUID</param>
		/// <returns></returns>
		[OperationContract]
		bool CheckUniqueName(string name, Guid guid);

		#endregion
	}
	
	#endregion
}
