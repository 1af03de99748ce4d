/*
 * WCF contract to raise or lower speed, addressed by a client IP together with a thread Guid.
 */
using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IRetranslatorFacade

	[ServiceContract]
	public interface IRetranslatorFacade
	{
		[OperationContract]
		void IncreaseSpeed(string clientIp, Guid threadId);

		[OperationContract]
		void DecreaseSpeed(string clientIp, Guid threadId);
	}
	#endregion
}
