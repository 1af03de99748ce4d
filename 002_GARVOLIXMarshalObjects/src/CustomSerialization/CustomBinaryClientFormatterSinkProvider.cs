/*
 * Plugs a formatter stage into a remoting client sink chain: the channel sets the next provider
 * through Next, and CreateSink builds that provider's sink first, then wraps it in a
 * CustomBinaryClientFormatterSink.
 */
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    public class CustomBinaryClientFormatterSinkProvider : IClientFormatterSinkProvider
    {
        /// <summary>
        /// Set by the channel through Next; while it stays null, the formatter sink is created with
        /// no next sink.
        /// </summary>
        private IClientChannelSinkProvider nextProvider;

        public CustomBinaryClientFormatterSinkProvider()
        {
        }

        public CustomBinaryClientFormatterSinkProvider(IDictionary properties, ICollection providerData)
        {
        }

        #region IClientChannelSinkProvider Members

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink nextSink = null;

            if (nextProvider != null)
            {
                nextSink = nextProvider.CreateSink(channel, url, remoteChannelData);

                // A next provider that yields no sink makes this method return null too, so no
                // formatter sink is built over a missing link.
                if (nextSink == null)
                    return null;
            }

            return new CustomBinaryClientFormatterSink(nextSink);
        }

        public System.Runtime.Remoting.Channels.IClientChannelSinkProvider Next
        {
            get
            {
                return nextProvider;
            }
            set
            {
                nextProvider = value;
            }
        }

        #endregion
    }
}
