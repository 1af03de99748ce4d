/*
 * Names for the integration services; Integration is the ServiceBehavior Name of the Integration
 * class.
 */
namespace GARVOLIX.Integration.WCF
{
    public class NetworkConstants
    {
        public const string Integration = "Integration";
        public const string IntegrationVideoStreaming = "IntegrationVideoStreaming";
    }
}
