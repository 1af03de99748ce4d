using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Exceptions
{
    /// <summary>
    /// Only one identifier is set, depending on the constructor used; the other keeps its default,
    /// Guid.Empty or 0.
    /// </summary>
    public class ChannelNotFoundException : Exception
    {
        /// <summary>
        /// Gets or sets the channel GUID.
        /// </summary>
        /// <value>
        /// The channel GUID.
        /// </value>
        public Guid ChannelGuid { get; private set; }
        /// <summary>
        /// Gets or sets the channel id.
        /// </summary>
        /// <value>
        /// The channel id.
        /// </value>
        public long ChannelId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelNotFoundException"/> class.
        /// </summary>
        /// <param name="channelGuid">The channel GUID.</param>
        /// <param name="message">The message.</param>
        public ChannelNotFoundException(Guid channelGuid, string message)
            : base(message)
        {
            ChannelGuid = channelGuid;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelNotFoundException"/> class.
        /// </summary>
        /// <param name="channelId">The channel id.</param>
        /// <param name="message">The message.</param>
        public ChannelNotFoundException(long channelId, string message)
            : base(message)
        {
            ChannelId = channelId;
        }
    }
}
