/*
 * Builds an HTTP ONVIF device-service URL, using the domain name and falling back to the IP when
 * it is null or empty.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Helpers
{
    public static class OnvifHelper
    {
        public static string GetOnvifDeviceServiceUrl(string domainName, string ip, int port)
        {
            return $"http://{(string.IsNullOrEmpty(domainName) ? ip : domainName)}:{port}/onvif/device_service";
        }
    }
}
