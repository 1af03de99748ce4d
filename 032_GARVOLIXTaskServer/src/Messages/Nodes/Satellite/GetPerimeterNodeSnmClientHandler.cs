/*
 * Carries the device perimeter between nodes in a GetPerimeterNodeMessage. SetParameters fills an
 * outgoing message with the local perimeter's devices, and ProcessMessage applies a received
 * perimeter to the local one. Both cast the message and throw InvalidCastException for other
 * types.
 */
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Messages.GetPerimeter;

namespace GARVOLIX.TaskServer.Messages.Nodes.Satellite
{
    public class GetPerimeterNodeSnmClientHandler : IServerNodeMessageHandler
    {
        /// <summary>
        /// Resolved from the IoC container when the handler is constructed; both directions use
        /// this same instance.
        /// </summary>
        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();

        public void SetParameters(MessageBase message)
        {
            GetPerimeterNodeMessage getPerimeterNodeMessage = (GetPerimeterNodeMessage)message;
            MarshalPerimeter marshalPerimeter = new MarshalPerimeter();
            // Each device from GetDevices is added to a newly created MarshalPerimeter, which then
            // replaces the message's Perimeter.
            foreach (var device in _systemPerimeter.GetDevices())
                marshalPerimeter.Devices.Add(device);
            getPerimeterNodeMessage.Perimeter = marshalPerimeter;
        }

        public void ProcessMessage(MessageBase message)
        {
            GetPerimeterNodeMessage getPerimeterNodeMessage = (GetPerimeterNodeMessage)message;
            // Passes the whole received perimeter to Update; what changes locally is decided
            // there.
            _systemPerimeter.Update(getPerimeterNodeMessage.Perimeter);
        }

        public MessageBase GetNewInstance()
        {
            return new GetPerimeterNodeMessage();
        }

        public void OnSkip(MessageBase message)
        {

        }

        public void OnError(MessageBase message)
        {

        }
    }
}
