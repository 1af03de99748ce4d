/*
 * Wraps one configuration server as a row for the two-list transfer view. It copies the server's
 * guid as Key along with its display name, address, port and version, and keeps the server object
 * for saving. The address comes from the first ServerIps entry and falls back to IPRemote when
 * that list is empty.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.TwoListTransferingData;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Data
{
	public class ConfigServerTransferingData : IConfigServerTransferingData
	{
		public ConfigServerTransferingData(clConfigServer configServer)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(configServer);
			Key = configServer.Guid;
			DisplayName = configServer.DisplayName;
			var serverIp = configServer.ServerIps.FirstOrDefault();
			IPRemote = serverIp != null ? serverIp.Ip :configServer.IPRemote;
			Port = configServer.Port;
			ConfigServer = configServer;
			Version = configServer.Version;
		}

		public Guid Key { get; private set; }

		public string DisplayName { get; private set; }

		public string IPRemote { get; set; }

	    public string Version { get; set; }

		public ushort Port { get; set; }

		public clConfigServer ConfigServer { get; private set; }

		public string ImageKey { get { return GetStatusIcon(); } }

		#region Методы

		private string GetStatusIcon()
		{
			// Recomputed on each ImageKey read from IsCheckEnabled; servers without checking
			// enabled show the fault icon.
			if (!ConfigServer.IsCheckEnabled())
				return "RemotePerimeterModule.ServerTimeoutFault";

			return "RemotePerimeterModule.ServerActive";
		}

		#endregion
	}
}
