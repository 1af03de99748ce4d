/*
 * Passes every window configuration request (list all, look up by Guid or by name, save one or a
 * whole list) straight to the IConfigWindowImp taken from the server's IoC container. It adds no
 * checks and changes nothing, so results, nulls and exceptions all come from the business logic.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.ConfigWindows
{
	/// <summary>
	/// Window configuration entry point; every call is passed to the window business logic.
	/// </summary>
	class ConfigWindowFacade : IConfigWindowFacade
	{
		/// <summary>
		/// Resolved once, when each facade instance is built, so the IoC registration must already
		/// exist by then; every method below shares this one object.
		/// </summary>
		private readonly IConfigWindowImp _configWindowImp = IoCServiceServer.Instance.Get<IConfigWindowImp>();

		public List<MarshalConfigWindow> GetAll()
		{
			return _configWindowImp.GetAll();
		}

		public MarshalConfigWindow GetByGuid(Guid guid)
		{
			return _configWindowImp.GetByGuid(guid);
		}

		public Guid Save(MarshalConfigWindow mEntity)
		{
			return _configWindowImp.Save(mEntity);
		}

		public void Save(List<MarshalConfigWindow> list)
		{
			_configWindowImp.Save(list);
		}

		public MarshalConfigWindow GetByName(string name)
		{
			return _configWindowImp.GetByName(name);
		}
	}
}
