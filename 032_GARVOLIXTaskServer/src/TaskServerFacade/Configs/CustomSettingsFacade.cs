/*
 * Forwards custom setting requests to the ICustomSettingsImp taken from the server's IoC
 * container. It can list all settings, read one by Guid, and save either one setting (returning a
 * Guid) or a whole list. Arguments and results pass through unchanged.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Configs
{
	/// <summary>
	/// Custom settings entry point; every call is passed to the custom settings business logic.
	/// </summary>
	public class CustomSettingsFacade : ICustomSettingFacade
	{
		/// <summary>
		/// Resolved once, at construction.
		/// </summary>
		private readonly ICustomSettingsImp _customSettingsImp = IoCServiceServer.Instance.Get<ICustomSettingsImp>();

		public List<MarshalCustomSetting> GetAll()
		{
			return _customSettingsImp.GetAll();
		}

		public MarshalCustomSetting GetByGuid(Guid guid)
		{
			return _customSettingsImp.GetByGuid(guid);
		}

		public Guid Save(MarshalCustomSetting mEntity)
		{
			return _customSettingsImp.Save(mEntity);
		}

		public void Save(List<MarshalCustomSetting> list)
		{
			_customSettingsImp.Save(list);
		}
	}
}
