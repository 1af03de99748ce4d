/*
 * Passes every alarm template call unchanged to IAlarmTemplateImp, with no checks of its own.
 * Results for unknown guids or duplicate names are whatever the business logic returns.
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
	/// Alarm templates entry point; every call is passed to the alarm template business logic.
	/// </summary>
	public class AlarmTemplateFacade : IAlarmTemplateFacade
	{
		/// <summary>
		/// Resolved once, when the field is initialised, so every call on one facade instance uses
		/// the same implementation object.
		/// </summary>
		private readonly IAlarmTemplateImp _alarmTemplateImp = IoCServiceServer.Instance.Get<IAlarmTemplateImp>();

		public List<MarshalTemplate> GetAll()
		{
			return _alarmTemplateImp.GetAll();
		}

		public Guid Save(MarshalTemplate mTemplate)
		{
			return _alarmTemplateImp.Save(mTemplate);
		}

		public MarshalTemplate GetByGuid(Guid guid)
		{
			return _alarmTemplateImp.GetByGuid(guid);
		}

		public bool CheckUniqueName(string name)
		{
			return _alarmTemplateImp.CheckUniqueName(name);
		}

		public List<MarshalTemplate> GetByAlarmGuid(Guid guid)
		{
			return _alarmTemplateImp.GetByAlarmGuid(guid);
		}

		public bool IsExist(Guid guid)
		{
			return _alarmTemplateImp.IsExist(guid);
		}
	}
}
