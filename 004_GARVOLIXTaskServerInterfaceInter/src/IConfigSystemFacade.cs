/*
 * WCF contract for configuration system records and their clients, which are identified by IP
 * address or workplace name.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IConfigSystemFacade

	[ServiceContract]
	public interface IConfigSystemFacade
	{
		[OperationContract]
		List<MarshalConfigSystem> GetAll();
		
		[OperationContract]
		Guid Save(MarshalConfigSystem configSystem);

		[OperationContract]
		void SaveClient(Guid configSystemGuid, string clientIp);

		[OperationContract]
		MarshalConfigSystem GetByGuid(Guid guidConfigSystem);

		[OperationContract]
		bool IsCheckClient(string ip);

		/// <summary>
		/// The port is a ushort, which keeps it within the 0 to 65535 range of TCP and UDP ports.
		/// </summary>
		[OperationContract]
		MarshalCheckManualAddServerResult CheckManualAddServer(string protocol, string ip, ushort port);

		/// <summary>
		/// Reports the outcome as a bool.
		/// </summary>
		[OperationContract]
		bool TryRenameClient(string currentWorkplaceName, string newWorkplaceName );
	}

	#endregion
}
