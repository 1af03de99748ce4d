/*
 * Pairs the remote address of a found server with its network context; both fields are fixed at
 * construction.
 */
namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs {
	public class DiscoveryServerFind {
		public readonly string RemoteAddress;
		public readonly Wcf.Holders.NetworkContext NetworkContext;
		public DiscoveryServerFind(string remoteAddress, Wcf.Holders.NetworkContext networkContext) {
			RemoteAddress = remoteAddress;
			NetworkContext = networkContext;
		}
	}
}
