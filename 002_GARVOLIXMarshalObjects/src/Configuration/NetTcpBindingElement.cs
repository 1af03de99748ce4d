/*
 * Configuration element with two read-only integer settings, maxConnections and listenBacklog,
 * each defaulting to 100. The static constructor builds the ConfigurationProperty objects and
 * their collection once for the type. Every instance shares them through the Properties override,
 * and the getters index the element by those property objects.
 */
using System.Configuration;
using System.ServiceModel.Configuration;

namespace GARVOLIX.MarshalObjects.Configuration
{ 
    public class NetTcpBindingElement : ConfigurationElement
    {
        #region Constructor

        static NetTcpBindingElement()
        {
            s_maxConnections = new ConfigurationProperty(maxConnectionsName, typeof(int), 100);
            s_listenBacklog = new ConfigurationProperty(listenBacklogName, typeof(int), 100);

            s_properties = new ConfigurationPropertyCollection()
                               {
                                   s_maxConnections, 
                                   s_listenBacklog
                               };
        }

        #endregion 

        #region Names

        private const string maxConnectionsName = "maxConnections";

        private const string listenBacklogName = "listenBacklog";

        private static ConfigurationPropertyCollection s_properties;

        private static ConfigurationProperty s_maxConnections;

        private static ConfigurationProperty s_listenBacklog;

        #endregion --------------------------------------------------------------------------

        #region Properties

        [ConfigurationProperty(maxConnectionsName, DefaultValue = 100)]
        public int MaxConnections
        {
            // There is no setter, so this value can only come from configuration or the default of
            // 100.
            get { return (int)this[s_maxConnections]; }
        }

        [ConfigurationProperty(listenBacklogName, DefaultValue = 100)]
        public int ListenBacklog
        {
            get { return (int)this[s_listenBacklog]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return s_properties; }
        }

        #endregion 
    }
}
