/*
 * Forwards system configuration requests to the IConfigSystemImp taken from the server's IoC
 * container. These cover listing, saving and reading configurations, recording a client address
 * against a configuration, checking a client address, checking a server before it is added by
 * hand, and renaming a workplace. No method checks or changes its arguments or its result.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Configs
{
	/// <summary>
	/// System configuration entry point; every call is passed to the system configuration business logic.
	/// </summary>
	public class ConfigSystemFacade : IConfigSystemFacade
	{
		/// <summary>
		/// Resolved once per facade instance at construction and shared by every method.
		/// </summary>
		private readonly IConfigSystemImp _configSystemImp = IoCServiceServer.Instance.Get<IConfigSystemImp>();

		public List<MarshalConfigSystem> GetAll()
		{
			return _configSystemImp.GetAll();
		}

		public Guid Save(MarshalConfigSystem configSystem)
		{
			return _configSystemImp.Save(configSystem);
		}

		public void SaveClient(Guid configSystemGuid, string clientIp)
		{
			_configSystemImp.SaveClient(configSystemGuid, clientIp);
		}

		public MarshalConfigSystem GetByGuid(Guid guidConfigSystem)
		{
			return _configSystemImp.GetByGuid(guidConfigSystem);
		}

		public bool IsCheckClient(string ip)
		{
			return _configSystemImp.IsCheckClient(ip);
		}

		/// <summary>
		/// The port is a ushort, so only 0 to 65535 can be passed; protocol and address go through
		/// with no checks here.
		/// </summary>
		public MarshalCheckManualAddServerResult CheckManualAddServer(string protocol, string ip, ushort port)
		{
			return _configSystemImp.CheckManualAddServer(protocol, ip, port);
		}

		public bool TryRenameClient(string currentWorkplaceName, string newWorkplaceName)
		{
			return _configSystemImp.TryRenameClient(currentWorkplaceName, newWorkplaceName);
		}
	}
}
