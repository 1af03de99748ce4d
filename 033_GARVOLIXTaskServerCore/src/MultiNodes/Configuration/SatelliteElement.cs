/*
 * Describes one satellite node entry in configuration, with a required key name, an optional role,
 * a required client endpoint element and an optional Windows service element. The static
 * constructor builds the property table once, and each accessor reads its value through the base
 * indexer by property name.
 */
using System;
using System.Configuration;

using GARVOLIX.MarshalObjects.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
	public class SatelliteElement : ConfigurationElement
	{
		#region properties names
		private const String NameName = "name";
		private const String RoleName = "role";
		private const String ClientName = "client";
		private const String WindowsServiceName = "windowsService";
		#endregion properties names

		/// <summary>
		/// One table shared by all instances and returned from Properties, so parsing and
		/// validation use it.
		/// </summary>
		private static ConfigurationPropertyCollection s_properties;

		#region Ctor&Dtor
		static SatelliteElement()
		{
			// Name is both required and the key, so the collection identifies satellites by it; a
			// missing name or client element makes loading fail.
			s_properties = new ConfigurationPropertyCollection
			{
				new ConfigurationProperty(NameName, typeof(String), null, ConfigurationPropertyOptions.IsRequired | ConfigurationPropertyOptions.IsKey),
				new ConfigurationProperty(RoleName, typeof(String), null),
				new ConfigurationProperty(ClientName, typeof(ClientEndpointElement), null, ConfigurationPropertyOptions.IsRequired),
				new ConfigurationProperty(WindowsServiceName, typeof(WindowsServiceElement), null)
			};
		}

		public SatelliteElement()
		{
		}
		#endregion Ctor&Dtor

		#region properties
		/// <summary>
		/// These attributes repeat the options in s_properties, but because Properties is
		/// overridden, the base class reads the table built above.
		/// </summary>
		[ConfigurationProperty(NameName, IsRequired = true, IsKey = true)]
		public String Name { get { return (String)this[NameName]; } }

		[ConfigurationProperty(RoleName)]
		public String Role { get { return (String)this[RoleName]; } }

		[ConfigurationProperty(ClientName, IsRequired = true, Options = ConfigurationPropertyOptions.IsRequired)]
		public ClientEndpointElement ClientEndpoint { get { return (ClientEndpointElement)this[ClientName]; } }

		[ConfigurationProperty(WindowsServiceName)]
		public WindowsServiceElement WindowsService { get { return (WindowsServiceElement)this[WindowsServiceName]; } }
		#endregion properties

		#region base overrides
		protected override ConfigurationPropertyCollection Properties { get { return s_properties; } }
		#endregion base overrides
	}
}
