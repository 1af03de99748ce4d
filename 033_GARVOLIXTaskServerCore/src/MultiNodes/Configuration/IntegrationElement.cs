/*
 * Configuration element for the integration endpoint. It adds an isEnabled flag to the base
 * endpoint settings and maps Ip onto the "ip" attribute.
 */
using System.Configuration;
using GARVOLIX.MarshalObjects.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    /// <summary>
    /// Конфигурация интеграции
    /// </summary>
    public class IntegrationElement : EndpointElementBase
    {
        protected const string IsEnabledName = "isEnabled";

        /// <summary>
        /// Включена интеграция или нет
        /// </summary>
        [ConfigurationProperty(IsEnabledName, DefaultValue = "False")]
        public bool IsEnabled
        {
            // The value is read through ToString and bool.TryParse, so anything that does not
            // parse as a boolean reads as false; the setter stores "True" or "False".
            get { bool result; bool.TryParse(this[IsEnabledName].ToString(), out result); return result; }
            set { this[IsEnabledName] = value.ToString(); }
        }

        /// <summary>
        /// Overridden to read and write this value in the
        /// configuration property collection.
        /// </summary>
        [ConfigurationProperty("ip", DefaultValue = "")]
        public override string Ip
        {
            get { return (string)this["ip"]; }
            set { this["ip"] = value; }
        }
        
        protected override ConfigurationPropertyCollection GetProperties()
        {
            ConfigurationPropertyCollection retval = base.GetProperties();
            // Registers isEnabled as a bool with default false, on top of the properties the base
            // collection returns.
            retval.Add(new ConfigurationProperty(IsEnabledName, typeof(bool), false, ConfigurationPropertyOptions.None));
            return retval;
        }
    }
}
