/*
 * Defines a typed configuration section and reads it through System.Configuration. A static
 * constructor builds the property collection once. The Properties override hands that collection
 * to the ConfigurationSection base, which uses it to map XML elements onto typed element classes.
 * Each public property reads its element back under the same name constant. GetSection looks a
 * section up by name (by default the constant one) and returns null when it is missing.
 */
using System.Configuration;
using GARVOLIX.MarshalObjects.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    /// <summary>
    /// The &lt;mainserver.settings&gt; section of the main server's configuration file: its own
    /// endpoint and WCF limits, the integration and retranslator endpoints, the satellites it
    /// starts, and the timing of its task, event and message holders. ConfigServerImp also fills
    /// a new instance from the database.
    /// </summary>
    public class MainServerConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Each name constant is used both to register a property and to read it back, so the two
        /// always match; renaming a constant also changes the XML element name the file must use.
        /// </summary>
        private const string SectionName = "mainserver.settings";
        private const string ServerName = "server";
        private const string ServiceThrottlingBehaviorName = "serviceThrottlingBehavior";
        private const string NetTcpBindingName = "netTcpBinding";
        private const string TcpIntegrationName = "tcpIntegration";
        private const string HttpIntegrationName = "httpIntegration";
        private const string RetranslatorName = "retranslator";
        private const string SatellitesName = "satellites";
        private const string TaskStatusHolderName = "taskStatusHolder";
        private const string EventHolderName = "eventHolder";
        private const string MessageDispatcherName = "messageDispatcher";

        /// <summary>
        /// Static and shared by every instance: it is filled once in the static constructor and
        /// returned by Properties.
        /// </summary>
        private static readonly ConfigurationPropertyCollection s_properties;

        /// <summary>
        /// Registers the ten child elements, each with a null default and
        /// ConfigurationPropertyOptions.None, so none of them is required and a file may leave any
        /// out without a required-property error.
        /// </summary>
        static MainServerConfigurationSection()
        {
            var properties = new ConfigurationPropertyCollection();
            properties.Add(new ConfigurationProperty(ServerName, typeof(ServerEndpointElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(ServiceThrottlingBehaviorName, typeof(ServiceThrottlingBehaviorElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(NetTcpBindingName, typeof(NetTcpBindingElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(TcpIntegrationName, typeof(IntegrationElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(HttpIntegrationName, typeof(IntegrationElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(RetranslatorName, typeof(RetranslatorElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(SatellitesName, typeof(SatelliteElementCollection), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(TaskStatusHolderName, typeof(TaskStatusHolderElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(EventHolderName, typeof(EventHolderElement), null, ConfigurationPropertyOptions.None));
            properties.Add(new ConfigurationProperty(MessageDispatcherName, typeof(MessageDispatcherElement), null, ConfigurationPropertyOptions.None));
            // Assigned only after all properties are added, so the static field never holds a
            // half-filled collection.
            s_properties = properties;
        }

        /// <summary>
        /// The named section of the program's configuration file, or null when it has none.
        /// </summary>
        public static MainServerConfigurationSection GetSection(string sectionName = SectionName)
        {
            // The as cast yields null both when no section has this name and when the section is
            // declared with a different handler type; callers must handle null.
            return ConfigurationManager.GetSection(sectionName) as MainServerConfigurationSection;
        }

        /// <summary>
        /// Each property casts the base indexer's value to the type registered under the same name
        /// in the static constructor; if the two types disagree, the cast throws
        /// InvalidCastException.
        /// </summary>
        public ServerEndpointElement ServerEndpoint { get { return (ServerEndpointElement)this[ServerName]; } }

        public ServiceThrottlingBehaviorElement ServiceThrottlingBehavior { get { return (ServiceThrottlingBehaviorElement)this[ServiceThrottlingBehaviorName]; } }

        public NetTcpBindingElement NetTcpBinding { get { return (NetTcpBindingElement)this[NetTcpBindingName]; } }

        public IntegrationElement TcpIntegration { get { return (IntegrationElement)this[TcpIntegrationName]; } }

        public IntegrationElement HttpIntegration { get { return (IntegrationElement)this[HttpIntegrationName]; } }

        public RetranslatorElement Retranslator { get { return (RetranslatorElement)this[RetranslatorName]; } }

        public SatelliteElementCollection Satellites { get { return (SatelliteElementCollection)this[SatellitesName]; } }

        public TaskStatusHolderElement TaskStatusHolder { get { return (TaskStatusHolderElement)this[TaskStatusHolderName]; } }

        public EventHolderElement EventHolder { get { return (EventHolderElement)this[EventHolderName]; } }

        public MessageDispatcherElement MessageDispatcher { get { return (MessageDispatcherElement)this[MessageDispatcherName]; } }

        /// <summary>
        /// The base class parses and validates the section through this collection; the class
        /// declares no attribute-based properties, so without this override the base would know
        /// none of the elements.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties { get { return s_properties; } }
    }
}
