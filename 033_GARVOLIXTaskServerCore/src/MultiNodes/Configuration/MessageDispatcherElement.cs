using System.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    /// <summary>
    /// The &lt;messageDispatcher&gt; element: how often messages are sent to the other nodes.
    /// </summary>
    public class MessageDispatcherElement : ConfigurationElement
    {
        private const string SendIntervalName = "sendInterval";

        private static readonly ConfigurationPropertyCollection s_properties;

        static MessageDispatcherElement()
        {
            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(new ConfigurationProperty(SendIntervalName, typeof(int), 0));
        }

        /// <summary>
        /// Interval between two sends, in milliseconds.
        /// </summary>
        public int SendInterval
        {
            get { return (int)this[SendIntervalName]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return s_properties; }
        }
    }
}
