/*
 * Configuration element for the retranslator endpoint. It adds the lower and upper bounds of a UDP
 * multicast address range, as string attributes, on top of the base endpoint settings.
 */
using System.Configuration;
using GARVOLIX.MarshalObjects.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
    /// <summary>
    /// Конфигурация ретранслятора
    /// </summary>
    public class RetranslatorElement : EndpointElementBase
    {
        /// <summary>
        /// These constants serve both as configuration attribute names and as indexer keys, so
        /// renaming one changes the expected config file format.
        /// </summary>
        protected const string lowestUdpMulticastAddress = "lowestUdpMulticastAddress";
        protected const string highestUdpMulticastAddress = "highestUdpMulticastAddress";

        /// <summary>
        /// Получает или задает нижнюю границу диапазона multicast-адресов
        /// </summary>
        [ConfigurationProperty(lowestUdpMulticastAddress, DefaultValue = "239.0.0.50")]
        public string LowestUdpMulticastAddress
        {
            // Returns the stored value as text; no address parsing or range check happens here, so
            // any string is accepted.
            get { return this[lowestUdpMulticastAddress].ToString(); }
            set { this[lowestUdpMulticastAddress] = value; }
        }

        /// <summary>
        /// Получает или задает верхнюю границу диапазона multicast-адресов
        /// </summary>
        [ConfigurationProperty(highestUdpMulticastAddress, DefaultValue = "239.0.0.255")]
        public string HighestUdpMulticastAddress
        {
            get { return this[highestUdpMulticastAddress].ToString(); }
            set { this[highestUdpMulticastAddress] = value; }
        }

        protected override ConfigurationPropertyCollection GetProperties()
        {
            ConfigurationPropertyCollection retval = base.GetProperties();
            // Both bounds are added as optional string properties to the collection returned by
            // the base class.
            retval.Add(new ConfigurationProperty(lowestUdpMulticastAddress, typeof(string), "", ConfigurationPropertyOptions.None));
            retval.Add(new ConfigurationProperty(highestUdpMulticastAddress, typeof(string), "", ConfigurationPropertyOptions.None));
            return retval;
        }
    }
}
