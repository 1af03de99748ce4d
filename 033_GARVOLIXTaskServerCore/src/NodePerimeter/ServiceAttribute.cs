using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace GARVOLIX.TaskServer.Core.NodePerimeter
{
    /// <summary>
    /// Keeps the service's own instancing and concurrency. The hosts force PerCall on the
    /// ServiceBehaviorAttribute when they open a service; this behavior puts the declared values
    /// back before the dispatcher is built, so a per-session service keeps its sessions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute, IServiceBehavior
    {
        public InstanceContextMode InstanceContextMode { get; set; } = InstanceContextMode.PerCall;

        public ConcurrencyMode ConcurrencyMode { get; set; } = ConcurrencyMode.Single;

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            var serviceBehavior = serviceDescription.Behaviors.Find<ServiceBehaviorAttribute>();
            if (serviceBehavior != null)
            {
                serviceBehavior.InstanceContextMode = InstanceContextMode;
                serviceBehavior.ConcurrencyMode = ConcurrencyMode;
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
