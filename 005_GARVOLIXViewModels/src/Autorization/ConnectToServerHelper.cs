/*
 * Tries the URLs in order and returns the config system for the first server whose id equals
 * ClientParameters.ConfigurationServerId, looked up by ClientParameters.CurrentConfigSystem. A URL
 * whose lookup throws is logged and skipped. Null is returned when no URL matches.
 */
namespace GARVOLIX.ViewModels.Autorization
{
    using System;
    using System.Collections.Generic;
    using GARVOLIX.Client.Configs;
    using GARVOLIX.TaskClient.Core;
    using GARVOLIX.Utils.Logger;

    public class ConnectToServerHelper
    {
        public static clConfigSystem FirstOrDefaultFromUrls(IEnumerable<string> urls)
        {
            foreach (var url in urls)
            {
                try
                {
                    // A match returns at once, so later URLs are never contacted. An exception
                    // from GetByGuid is also caught, and the loop moves on to the next URL.
                    clConfigServer server = clConfigServer.GetByUrl(url);
                    if (server != null && server.ServerId == ClientParameters.ConfigurationServerId)
                    {
                        return clConfigSystem.GetByGuid(ClientParameters.CurrentConfigSystem, server);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Error(exception.Message);
                    Logger.Error(exception.StackTrace);
                }
            }

            return null;
        }
    }
}
