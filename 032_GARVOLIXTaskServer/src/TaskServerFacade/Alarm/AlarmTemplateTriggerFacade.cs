/*
 * Passes trigger lookups, saves and per-guid trigger lists unchanged to IAlarmTemplateTriggerImp,
 * adding no logic of its own.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Alarm;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Alarm
{
	/// <summary>
	/// Alarm template triggers entry point; every call is passed to the trigger business logic.
	/// </summary>
	public class AlarmTemplateTriggerFacade : IAlarmTemplateTriggerFacade
	{
		/// <summary>
		/// Resolved once per facade instance in the field initialiser and reused by all three
		/// methods.
		/// </summary>
		private readonly IAlarmTemplateTriggerImp _alarmTemplateTriggerImp = IoCServiceServer.Instance.Get<IAlarmTemplateTriggerImp>();

		public MarshalTriggerBase GetByGuid(Guid guid)
		{
			return _alarmTemplateTriggerImp.GetByGuid(guid);
		}

		public Guid Save(MarshalTriggerBase mTrigger)
		{
			return _alarmTemplateTriggerImp.Save(mTrigger);
		}

		public List<MarshalTriggerBase> GetTriggers(Guid guid)
		{
			return _alarmTemplateTriggerImp.GetTriggers(guid);
		}
	}
}
