/*
 * Registers two service implementations with the shared IntegrationServiceHolder instance, each
 * paired with its contract interface, a name and a WCF transfer mode.
 */
using System.ServiceModel;
using GARVOLIX.Integration.Holders;
using GARVOLIX.IntegrationInterface.XmlSchemas;
namespace GARVOLIX.Integration.WCF
{
    public static class WcfRegister
    {
        public static void FillWcfServiceHolder()
        {
            IntegrationServiceHolder.Instance.AddIntegration(typeof(Integration), typeof(IIntegration), "Integration", TransferMode.Buffered);
            // Streamed mode makes WCF send message bodies as streams instead of buffering them
            // whole, as the Integration entry does.
            IntegrationServiceHolder.Instance.AddIntegration(typeof(IntegrationVideoStreaming), typeof(IIntegrationVideoStreaming), "IntegrationVideoStreaming", TransferMode.Streamed);
        }
    }
}
