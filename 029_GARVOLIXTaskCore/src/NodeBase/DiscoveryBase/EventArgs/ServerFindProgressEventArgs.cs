/*
 * Carries the single server reported by one progress event during a search.
 */
using System;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs {

	public class ServerFindProgressEventArgs : System.EventArgs {
		public DiscoveryServerFind Server { get; private set; }
		public ServerFindProgressEventArgs(DiscoveryServerFind server) {
			Server = server;
		}
	}
}
