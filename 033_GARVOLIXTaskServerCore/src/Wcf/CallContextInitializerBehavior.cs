/*
 * An operation behavior that attaches a new CallContextInitializer to every server-side operation
 * it is added to. All other members are empty, so client proxies and bindings are left untouched.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace GARVOLIX.TaskServer.Core.Wcf
{
    /// <summary>
    /// Класс, предоставляющий серверу доступ к служебным возможностям при обработке запроса
    /// </summary>
    public class CallContextInitializerBehavior : IOperationBehavior
    {

        #region IOperationBehavior Members

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {            
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {            
        }

        /// <summary>
        /// Each dispatch operation gets its own initializer instance, which runs around every
        /// invocation of that operation.
        /// </summary>
        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.CallContextInitializers.Add(new CallContextInitializer());
        }

        public void Validate(OperationDescription operationDescription)
        {            
        }

        #endregion
    }
}
