/*
 * A class-level WCF service behavior that, in Validate, sets every NetTcpBinding endpoint to
 * Transport security with Windows client credentials. It skips endpoints with other bindings, and
 * its other two hooks do nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace GARVOLIX.TaskServer.Core.NodePerimeter
{
    /// <summary>
    /// The service's net.tcp endpoints authenticate their clients with Windows credentials over a
    /// secured transport. Bindings are set before the channel listeners are built.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NetTcpClientWindowsSecurityServiceBehaviorAttribute : Attribute, IServiceBehavior
    {
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
            {
                var binding = endpoint.Binding as NetTcpBinding;
                if (binding == null)
                    continue;

                // Unlike the http behavior, the address plays no part here. Every net.tcp endpoint
                // gets Transport, overwriting the mode it was configured with.
                binding.Security.Mode = SecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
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
