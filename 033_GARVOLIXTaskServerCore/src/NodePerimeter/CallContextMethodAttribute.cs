/*
 * Applied to a service class, this attribute adds a CallContextInitializer to every operation of
 * every endpoint while WCF builds the service's dispatch runtime.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using GARVOLIX.TaskServer.Core.Wcf;

namespace GARVOLIX.TaskServer.Core.NodePerimeter
{
    /// <summary>
    /// Service behavior: every operation of the service takes the caller's context data (user,
    /// culture) from the "Context" message header into the call context, as CallContextInitializer does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CallContextMethodAttribute : Attribute, IServiceBehavior
    {
        /// <summary>
        /// This behavior needs no validation and no binding parameters, so Validate and
        /// AddBindingParameters are left empty.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Runs while the host opens, once the channel dispatchers and their endpoints exist.
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                // Channel dispatchers of any other type have no endpoint list to walk, so they are
                // skipped.
                var channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null)
                    continue;

                foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
                {
                    foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
                    {
                        // A new initializer is added for each operation, so operations do not
                        // share one; applying the behavior twice would add two initializers.
                        operation.CallContextInitializers.Add(new CallContextInitializer());
                    }
                }
            }
        }
    }
}
