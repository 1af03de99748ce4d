/*
 * Fills a GetPerimeterMessage with a copy of the current server's configuration and every device
 * the system perimeter reports, so the reply carries this node's perimeter. ProcessMessage is
 * empty, so all the work happens in SetParameters.
 */
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.BusinessLogic;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.MarshalObjects.Tasks.Messages.ClientServer;
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using Ninject;

namespace GARVOLIX.TaskServer.Messages.Nodes.ClientServer
{
    /// <summary>
    /// Обработчик сообщения GetPerimeterSnmClientMessage на SNM.
    /// </summary>
    public class GetPerimeterSnmClientHandler : IMessageHandler
    {
        /// <summary>
        /// Resolved from the IoC container when the handler instance is created, then read on each
        /// SetParameters call.
        /// </summary>
        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();

        public void SetParameters(MessageBase message)
        {
            // Throws InvalidCastException if the dispatcher passes any other message type.
            var perimeterMessage = (GetPerimeterMessage)message;

            // The result of Clone() is cast to MarshalConfigServer before it is stored.
            var perimeter = new MarshalPerimeter { Server = (MarshalObjects.Marshal.Configs.MarshalConfigServer)ServerNodeParameters.Instance.CurrentServer.Clone() };
            
            foreach (var dev in _systemPerimeter.GetDevices())
            {
                perimeter.Devices.Add(dev);
            }

            perimeterMessage.Perimeter = perimeter;
        }

        public void ProcessMessage(MessageBase message)
        {
        }

        public MessageBase GetNewInstance()
        {
            return new GetPerimeterMessage();
        }
    }
}
