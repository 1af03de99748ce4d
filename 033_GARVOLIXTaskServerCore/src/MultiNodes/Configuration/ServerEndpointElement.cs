/*
 * Server-side endpoint settings, taking all of their properties from
 * EndpointElementWithIdentityBase.
 */
using System.Configuration;

using GARVOLIX.MarshalObjects.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
	public class ServerEndpointElement : EndpointElementWithIdentityBase
	{
		public ServerEndpointElement()
		{
		}
	}
}
