/*
 * Turns a client address and a thread Guid into a RetranslatorId, then asks the
 * IRetranslatorService, resolved once at construction, to raise or lower the speed for that pair.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Retranslator;

namespace GARVOLIX.TaskServer.TaskServerFacade.Retranslator
{
	public class RetranslatorFacade : IRetranslatorFacade
	{
		private readonly IRetranslatorService _retranslatorImp = IoCServiceServer.Instance.Get<IRetranslatorService>();

		public void IncreaseSpeed(string clientIp, Guid threadId)
		{
			// A new key is built on each call from the same two values.
			_retranslatorImp.IncreaseSpeed(new RetranslatorId(clientIp, threadId));
		}

		public void DecreaseSpeed(string clientIp, Guid threadId)
		{
			_retranslatorImp.DecreaseSpeed(new RetranslatorId(clientIp, threadId));
		}
	}
}
