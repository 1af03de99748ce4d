namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Windows service configuration element.
    /// </summary>
    public class WindowsServiceElement : ConfigurationElement
    {
        /// <summary>
        /// Service name attribute name.
        /// </summary>
        protected const string NameName = "name";

        /// <summary>
        /// Service display name attribute name.
        /// </summary>
        protected const string DisplayNameName = "displayName";

        /// <summary>
        /// Configuration properties.
        /// </summary>
        private static ConfigurationPropertyCollection s_properties;

        /// <summary>
        /// Initializes static members of the <see cref="WindowsServiceElement"/> class.
        /// </summary>
        static WindowsServiceElement()
        {
            // Both attributes default to an empty string, so callers receive an empty string
            // rather than null when the element omits them.
            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(new ConfigurationProperty(NameName, typeof(string), string.Empty));
            s_properties.Add(new ConfigurationProperty(DisplayNameName, typeof(string), string.Empty));
        }

        /// <summary>
        /// Gets Windows service name.
        /// </summary>
        /// <value>The name of the service.</value>
        [ConfigurationPropertyAttribute(NameName, DefaultValue = "")]
        public string Name
        {
            // Lookup is by attribute name; the name must match the one registered in the static
            // constructor, or the indexer has no such property.
            get { return (string)this[NameName]; }
        }

        /// <summary>
        /// Gets Windows service display name.
        /// </summary>
        /// <value>The display name.</value>
        [ConfigurationPropertyAttribute(DisplayNameName, DefaultValue = "")]
        public string DisplayName
        {
            get { return (string)this[DisplayNameName]; }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return s_properties; }
        }
    }
}
