using System.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    /// <summary>
    /// The &lt;taskStatusHolder&gt; element: how often the task status holder collects executing
    /// tasks and cleans up memory and database. Out-of-range values are ignored by the holders,
    /// which then keep their own defaults.
    /// </summary>
    public class TaskStatusHolderElement : ConfigurationElement
    {
        private const string CollectIntervalName = "collectInterval";
        private const string CleanUpMemoryIntervalName = "cleanUpMemoryInterval";
        private const string CleanUpDbIntervalName = "cleanUpDbInterval";

        private static readonly ConfigurationPropertyCollection s_properties;

        static TaskStatusHolderElement()
        {
            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(new ConfigurationProperty(CollectIntervalName, typeof(int), 0));
            s_properties.Add(new ConfigurationProperty(CleanUpMemoryIntervalName, typeof(int), 0));
            s_properties.Add(new ConfigurationProperty(CleanUpDbIntervalName, typeof(string), string.Empty));
        }

        /// <summary>
        /// Interval of collecting the executing tasks, in milliseconds.
        /// </summary>
        public int CollectInterval
        {
            get { return (int)this[CollectIntervalName]; }
        }

        /// <summary>
        /// Interval of removing old tasks from memory, in milliseconds.
        /// </summary>
        public int CleanUpMemoryInterval
        {
            get { return (int)this[CleanUpMemoryIntervalName]; }
        }

        /// <summary>
        /// Time span text for the database clean-up.
        /// </summary>
        public string CleanUpDbInterval
        {
            get { return (string)this[CleanUpDbIntervalName]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return s_properties; }
        }
    }
}
