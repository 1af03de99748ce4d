/*
 * Forwards server configuration requests to the IConfigServerImp taken from the server's IoC
 * container. These cover reading all servers or one by Guid or server id, filling a new
 * configuration, saving, and listing servers that have no system configuration or that have
 * devices. They also cover checking channels and restarting. Each method returns the business
 * logic's result as it is and adds no checks, so nulls and exceptions pass straight through.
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
	/// Server configuration entry point; every call is passed to the server configuration business logic.
	/// </summary>
	public class ConfigServerFacade : IConfigServerFacade
	{
		/// <summary>
		/// Taken from IoCServiceServer.Instance when the instance is constructed; all methods use
		/// this single object.
		/// </summary>
		private readonly IConfigServerImp _configServerImp = IoCServiceServer.Instance.Get<IConfigServerImp>();

		public List<MarshalConfigServer> GetAll()
		{
			return _configServerImp.GetAll();
		}

		public MarshalConfigServer GetByGuid(Guid guid)
		{
			return _configServerImp.GetByGuid(guid);
		}

		public MarshalConfigServer Fill()
		{
			return _configServerImp.Fill();
		}

		public Guid Save(MarshalConfigServer mConfigServer)
		{
			return _configServerImp.Save(mConfigServer);
		}

		public List<MarshalConfigServer> GetWithoutConfigSystem()
		{
			return _configServerImp.GetWithoutConfigSystem();
		}

		public void Restart()
		{
			_configServerImp.Restart();
		}

		/// <summary>
		/// The server and the Guid list are passed on unchanged; how the list is matched is decided
		/// by the business logic.
		/// </summary>
		public bool HasAnyChannels(MarshalConfigServer server, List<Guid> list)
		{
			return _configServerImp.HasAnyChannels(server, list);
		}

		public List<MarshalConfigServer> GetAllWithDevice()
		{
			return _configServerImp.GetAllWithDevice();
		}

		public MarshalConfigServer GetByServerId(string serverId)
		{
			return _configServerImp.GetByServerId(serverId);
		}
	}
}
