namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    using GARVOLIX.Task.Core.Wcf;
    using System.Configuration;

    /// <summary>
    /// Configuration element for ServiceThrottlingBehavior
    /// </summary>
    public class ServiceThrottlingBehaviorElement : ConfigurationElement, IServiceThrottlingBehaviorElement
    {
        #region see also
        /// <summary>
        /// <see cref="MaxConcurrentCalls"/>
        /// </summary>
        private const string MaxConcurrentCallsName = "maxConcurrentCalls";

        /// <summary>
        /// <see cref="MaxConcurrentInstances"/>
        /// </summary>
        private const string MaxConcurrentInstancesName = "maxConcurrentInstances";

        /// <summary>
        /// <see cref="MaxConcurrentSessions"/>
        /// </summary>
        private const string MaxConcurrentSessionsName = "maxConcurrentSessions";
        #endregion

        /// <summary>
        /// configuration properties
        /// </summary>
        private static readonly ConfigurationPropertyCollection s_properties;

        /// <summary>
        /// maximum ammount of concurent works for server node
        /// </summary>
        private static readonly ConfigurationProperty s_maxConcurrentCalls;

        /// <summary>
        /// maximum ammount of concurent instances for server node
        /// </summary>
        private static readonly ConfigurationProperty s_maxConcurrentInstances;

        /// <summary>
        /// maximum ammount of concurent sessions for server node
        /// </summary>
        private static readonly ConfigurationProperty s_maxConcurrentSessions;

        #region .ctors

        /// <summary>
        /// Initializes static members of the <see cref="ServiceThrottlingBehaviorElement"/> class.
        /// </summary>
        static ServiceThrottlingBehaviorElement()
        {
            // Each default passed here is what the element reports when the attribute is absent,
            // because the indexer reads these property objects; the attribute defaults below are
            // not consulted once Properties is overridden.
            s_maxConcurrentCalls = new ConfigurationProperty(MaxConcurrentCallsName, typeof(int), 300);
            s_maxConcurrentInstances = new ConfigurationProperty(MaxConcurrentInstancesName, typeof(int), 10);
            s_maxConcurrentSessions = new ConfigurationProperty(MaxConcurrentSessionsName, typeof(int), 300);

            // Properties returns this shared static collection, so every instance exposes exactly
            // these three attributes and any other attribute in the element is rejected by the
            // configuration system.
            s_properties = new ConfigurationPropertyCollection
            {
                s_maxConcurrentCalls,
                s_maxConcurrentInstances,
                s_maxConcurrentSessions,
            };
        }
        #endregion

        #region public properties

        #region IServiceThrottlingBehaviorElement Members

        /// <summary>
        /// Gets ammount of concurent works for server node.
        /// </summary>
        [ConfigurationPropertyAttribute(MaxConcurrentCallsName, DefaultValue = 300)]
        public int MaxConcurrentCalls
        {
            get
            {
                // Indexing by the property object rather than by name returns the stored value, or
                // the default given in the static constructor when the attribute is absent.
                return (int)this[s_maxConcurrentCalls];
            }
        }

        /// <summary>
        /// Gets ammount of concurent instances for server node.
        /// </summary>
        [ConfigurationPropertyAttribute(MaxConcurrentInstancesName, DefaultValue = 10)]
        public int MaxConcurrentInstances
        {
            get
            {
                return (int)this[s_maxConcurrentInstances];
            }
        }

        /// <summary>
        /// Gets ammount of concurent sessions for server node.
        /// </summary>
        [ConfigurationPropertyAttribute(MaxConcurrentSessionsName, DefaultValue = 30)]
        public int MaxConcurrentSessions
        {
            get
            {
                // The attribute above declares 30, but the value returned when the attribute is
                // absent is the 300 given to s_maxConcurrentSessions in the static constructor.
                return (int)this[s_maxConcurrentSessions];
            }
        }
        #endregion

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return s_properties; }
        }
        #endregion
    }
}
