/*
 * Declares a consumer that checks whether a channel may reconnect and takes in events for that
 * channel.
 */
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Surveillance.ChannelReconnects
{
    public interface IReconnectEventConsumer
    {
        bool CanReconnectExecute(clChannel channel);

        void ConsumeEvent(clChannel channel);

    }
}
