/*
 * Configuration element for a client endpoint that adds nothing to the address, security and
 * identity settings it inherits.
 */
using System.Configuration;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Security.Cryptography.X509Certificates;

namespace GARVOLIX.MarshalObjects.Configuration
{
    public class ClientEndpointElement : EndpointElementWithIdentityBase
    {
        public ClientEndpointElement()
        {
        }
    }
}
