/*
 * Exception that carries the Guid of a channel that could not be found, along with a message.
 */
using System;

namespace GARVOLIX.ViewModels.Exceptions
{
    public class ChannelNotFoundException : Exception
    {
        public Guid ChannelGuid { get; private set; }

        public ChannelNotFoundException(Guid channelGuid, string message)
            : base(message)
        {
            ChannelGuid = channelGuid;
        }
    }
}
