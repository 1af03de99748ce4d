/*
 * Once the base discovery has found a server's new address, rewrites that server's old address in
 * the stored server list. It then copies the list into the dispatcher's config file and into the
 * player and web-settings files, so all three hold the same list. When discovery fails, it returns
 * false without touching any file.
 */
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using System.Text.RegularExpressions;

namespace GARVOLIX.TaskClient.Core.DiscoveryServers
{
    public class ClientUpdaterServerIp : UpdaterServerIp
    {
        public ClientUpdaterServerIp(IServerDiscoveryBase clientServerDiscovery) : base(clientServerDiscovery)
        {
        }

        public override bool FindAndUpdateUrl(ServerMetadata sm, out NetworkContext resultNetworkContext, int time = 5000)
        {
            // Captured before the base call, because sm.Address is read afterwards as the new
            // address. Trailing slashes are trimmed so that an address with or without a final
            // slash compares alike.
            string oldIp = sm.Address.TrimEnd('/');
            bool res = base.FindAndUpdateUrl(sm, out resultNetworkContext, time);
            if (!res)
            {
                return false;

            }
            var newIp = sm.Address.TrimEnd('/');
            // Without a dispatcher config file the list is not rewritten, yet the method still
            // reports success.
            if (ConfigFileDispatcher.Instance.ConfigFile != null)
            {
                var servers = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.SystemConfigServerList);
                // An empty old address is skipped because an empty search value identifies no
                // entry.
                if (!string.IsNullOrWhiteSpace(servers) && !string.IsNullOrEmpty(oldIp))
                {
                    // Only whole entries equal to the old address (optionally with a trailing slash)
                    // are changed; longer addresses that merely contain it are left as they are.
                    servers = Regex.Replace(servers,
                        "(?<![\\w.:/-])" + Regex.Escape(oldIp) + "(?=/?(?:[^\\w.:/-]|$))",
                        newIp.Replace("$", "$$"));
                    ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, servers);
                    // The player and web-settings files are opened through their parameterless
                    // constructors and receive the same list.
                    var playerConfigFile = new PlayerConfigFile();
                    playerConfigFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, servers);
                    var webSettingsConfigFile = new WebSettingsConfigFile();
                    webSettingsConfigFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, servers);

                }
            }
            return true;
        }
    }
}
