/*
 * Keeps the process-wide set of known servers, keyed by ServerId, on top of the shared node
 * holder. Register rebuilds the set from configuration entries. The lookups search the active set
 * before the full set. RemoveIfNotList prunes every entry whose address matches none of the given
 * URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Utils.Logger;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.MethodCallService;

namespace GARVOLIX.Task.Core.DiscoveryServers {
	public class ServerHolder : NodeBaseHolder<ServerMetadata> {
		/// <summary>
		/// The private constructor makes this the only instance, so every caller shares one set.
		/// </summary>
		public static readonly ServerHolder Instance = new ServerHolder();
		private ServerHolder() { }

		public ServerMetadata Get(string serverId) {
			// Searches by the ServerId property rather than by key, checking active servers first;
			// both calls return copies taken under the read lock.
			ServerMetadata returnServerMetadata = GetActiveSatellites().Values.FirstOrDefault(srv => srv.ServerId == serverId) ?? GetAllSatellites().Values.FirstOrDefault(srv => srv.ServerId == serverId);
			if (returnServerMetadata == null) { return null; }

			return returnServerMetadata;
		}

		public ServerMetadata GetByAddress(string address) {
			return GetAllSatellites().Values.FirstOrDefault(srv => srv.Address == address);
		}

		public List<ServerMetadata> GetAll() {
			return GetAllSatellites().Values.ToList();
		}

		public ServerMetadata GetServer(string name) {
			return GetValue(name);
		}

		public bool Delete(string serverId) {
			ServerMetadata rem = GetValue(serverId);
			if (null != rem) {
				Remove(serverId);
				return true;
			}
			return false;
		}

		public void RemoveIfNotList(List<string> urls) {
			var delete = _collection.Values.Where(sm => !urls.Any(url => sm.Address.Contains(url))).ToList();
			foreach (ServerMetadata d in delete) {
				Delete(d.ServerId);
			}
		}

		public bool Exist(ServerMetadata temp) {
			return _collection.Values.Any(sm => sm.IP == temp.IP && sm.Port == temp.Port);
		}

		public void Clear() {
			_collection.Clear();
			_activeSatellites.Clear();
		}

		public void Register(List<MarshalConfigServer> servers) {
			if (servers == null) {
				return;
			}
			// A null list leaves the set untouched; otherwise everything, active entries included,
			// is rebuilt without deleted entries, and because RegisterOrUpdate skips a ServerId
			// already stored, the first of two duplicates wins.
			Clear();
			foreach (MarshalConfigServer configServer in servers.Where(s => !s.IsDeleted)) {
				var temp = new ServerMetadata(configServer.Url, configServer.ServerId);
				RegisterOrUpdate(temp);
			}
		}
	}
}
