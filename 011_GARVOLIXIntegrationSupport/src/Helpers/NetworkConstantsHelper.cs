/*
 * Holds two fixed string names, one for integration and one for integration video streaming.
 */
namespace GARVOLIX.IntegrationSupport.Helpers
{
    public class NetworkConstantsHelper
    {
        public const string Integration = "Integration";
        public const string IntegrationVideoStreaming = "IntegrationVideoStreaming";
    }
}
