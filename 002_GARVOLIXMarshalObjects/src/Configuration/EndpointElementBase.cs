/*
 * Base configuration element that describes a network endpoint by its ip, port, protocol and
 * security attributes. The property set is built once, lazily, by GetProperties when the
 * configuration system first reads Properties. Derived elements extend it by overriding
 * GetProperties and adding to the base collection. The typed accessors read and write through the
 * element's indexer, using the shared name constants.
 */
using System.Configuration;
using System.ServiceModel.Configuration;

namespace GARVOLIX.MarshalObjects.Configuration
{
    public abstract class EndpointElementBase : ConfigurationElement
    {
        #region Constructor and Instance Fields

        /// <summary>
        /// Cached property collection, filled on the first access to Properties and reused after
        /// that.
        /// </summary>
        private ConfigurationPropertyCollection _properties;

        protected EndpointElementBase()
        {
        }

        #endregion --------------------------------------------------------------------------

        #region Properties


        [ConfigurationProperty(IpName, DefaultValue = "")]
        public virtual string Ip
        {
            get { return (string)this[IpName]; }
            set { this[IpName] = value; }
        }

        [ConfigurationProperty(PortName)]
        public ushort Port
        {
            // Port is declared with a null default, so when no value is held the getter returns 0
            // instead of casting null.
            get { return this[PortName] == null ? ((ushort)0) : ((ushort)this[PortName]); }
            set { this[PortName] = value; }
        }

        [ConfigurationProperty(ProtocolName, DefaultValue = "tcp")]
        public string Protocol
        {
            get { return (string)this[ProtocolName]; }
            set { this[ProtocolName] = value; }
        }

        #endregion --------------------------------------------------------------------------

        #region Methods

        /// <summary>
        /// Ip and Port are marked required, so configuration loading reports an error when either
        /// attribute is absent. Protocol defaults to tcp and security to None.
        /// </summary>
        protected virtual ConfigurationPropertyCollection GetProperties()
        {
            ConfigurationPropertyCollection collection = new ConfigurationPropertyCollection();
            collection.Add(new ConfigurationProperty(IpName, typeof(string), "",
                                                     ConfigurationPropertyOptions.IsRequired));
            collection.Add(new ConfigurationProperty(PortName, typeof(ushort), null,
                                                     ConfigurationPropertyOptions.IsRequired));
            collection.Add(new ConfigurationProperty(ProtocolName, typeof(string), "tcp",
                                                     ConfigurationPropertyOptions.None));
            collection.Add(new ConfigurationProperty(SecurityName, typeof(string), "None",
                                                     ConfigurationPropertyOptions.None));

            return collection;
        }

        #endregion --------------------------------------------------------------------------

        #region Other Overrides

        private readonly object _lock = new object();

        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the collection
                // exists, and the inner test stops two threads that both saw null from each
                // building it.
                if (_properties == null)
                {
                    lock (_lock)
                    {
                        if (_properties == null)
                        {
                            _properties = GetProperties();
                        }
                    }
                }
                return _properties;
            }
        }

        #endregion --------------------------------------------------------------------------

        #region Names

        protected const string IpName = "ip";

        protected const string ProtocolName = "protocol";

        protected const string PortName = "port";

        protected const string SecurityName = "security";

        [ConfigurationProperty(SecurityName, DefaultValue = "None")]
        public string Security
        {
            get { return (string)this[SecurityName]; }
            set { this[SecurityName] = value; }
        }

        #endregion
    }
}
