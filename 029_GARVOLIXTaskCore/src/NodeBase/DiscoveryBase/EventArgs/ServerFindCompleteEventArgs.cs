/*
 * Carries the list of servers found once a search completes, for the completion event.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs {
	public class ServerFindCompleteEventArgs : System.EventArgs {
		public List<DiscoveryServerFind> Servers { get; private set; }
		public ServerFindCompleteEventArgs(List<DiscoveryServerFind> servers) {
			Servers = servers;
		}
	}
}
