/*
 * A class-level WCF service behavior that does all its work in Validate and leaves the other two
 * IServiceBehavior hooks empty. Validate walks every endpoint and picks a security mode from the
 * address scheme and the binding type. It then rewrites that binding in place, so the change
 * reaches every endpoint of the service.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace GARVOLIX.TaskServer.Core.NodePerimeter
{
    /// <summary>
    /// The service's http endpoints authenticate their clients with Windows credentials: plain http
    /// carries the credentials only (TransportCredentialOnly), https also secures the transport.
    /// Bindings are set before the channel listeners are built.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class HttpClientWindowsSecurityServiceBehaviorAttribute : Attribute, IServiceBehavior
    {
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
            {
                // A null address counts as plain http. The scheme comparison ignores case, so an
                // address with "HTTPS" also gets transport security.
                bool isHttps = endpoint.Address != null &&
                               string.Equals(endpoint.Address.Uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);

                var basicBinding = endpoint.Binding as BasicHttpBinding;
                if (basicBinding != null)
                {
                    basicBinding.Security.Mode = isHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                    basicBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                    continue;
                }

                // A WSHttpBinding on plain http is left as configured, and bindings of any other
                // type are never touched.
                var wsBinding = endpoint.Binding as WSHttpBinding;
                if (wsBinding != null && isHttps)
                {
                    wsBinding.Security.Mode = SecurityMode.Transport;
                    wsBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                }
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
