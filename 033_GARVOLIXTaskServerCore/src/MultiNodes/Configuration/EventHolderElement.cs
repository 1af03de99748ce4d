using System.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    /// <summary>
    /// The &lt;eventHolder&gt; element: how often old events are removed from memory.
    /// </summary>
    public class EventHolderElement : ConfigurationElement
    {
        private const string CleanUpMemoryIntervalName = "cleanUpMemoryInterval";

        private static readonly ConfigurationPropertyCollection s_properties;

        static EventHolderElement()
        {
            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(new ConfigurationProperty(CleanUpMemoryIntervalName, typeof(int), 0));
        }

        /// <summary>
        /// Interval of removing old events from memory, in milliseconds.
        /// </summary>
        public int CleanUpMemoryInterval
        {
            get { return (int)this[CleanUpMemoryIntervalName]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return s_properties; }
        }
    }
}
