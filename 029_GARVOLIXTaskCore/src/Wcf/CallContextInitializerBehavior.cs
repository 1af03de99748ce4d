using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace GARVOLIX.Task.Core.Wcf
{
    /// <summary>
    /// Поведение операции, подключающее CallContextInitializer: на стороне сервера контекст вызова
    /// восстанавливается из заголовка запроса перед выполнением операции.
    /// </summary>
    public class CallContextInitializerBehavior : IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
            // no binding parameters
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
            // server side only
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.CallContextInitializers.Add(new CallContextInitializer());
        }

        public void Validate(OperationDescription operationDescription)
        {
            // any operation can take the initializer
        }
    }
}
