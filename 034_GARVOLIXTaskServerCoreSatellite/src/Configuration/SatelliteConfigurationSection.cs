/*
 * Maps the satellite.settings section of the application configuration onto three child elements:
 * task status holder settings, event holder settings and the server endpoint. A static constructor
 * builds one shared property collection, and the Properties override hands it back for every
 * instance. Each typed getter reads its element through the base indexer under the same key as
 * that collection. GetSection asks ConfigurationManager for the section and yields null when it is
 * missing or of another type.
 */
using System.Configuration;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;

namespace GARVOLIX.TaskServer.Core.Satellite.Configuration
{
	/// <summary>
	/// Class whose functionality is to represent the &lt;satellite.settings&gt; section of the configuration file.
	/// </summary>
	public class SatelliteConfigurationSection: ConfigurationSection
	{
		private const string SectionName = "satellite.settings";
		private const string TaskStatusHolderName = "taskStatusHolder";
		private const string EventHolderName = "eventHolder";
		private const string ServerName = "server";

		/// <summary>
		/// Built once in the static constructor and shared by every instance of the section.
		/// </summary>
		private static readonly ConfigurationPropertyCollection s_properties;

		static SatelliteConfigurationSection()
		{
			var properties = new ConfigurationPropertyCollection();
			properties.Add(new ConfigurationProperty(TaskStatusHolderName, typeof(TaskStatusHolderElement), null, ConfigurationPropertyOptions.None));
			properties.Add(new ConfigurationProperty(EventHolderName, typeof(EventHolderElement), null, ConfigurationPropertyOptions.None));
			// Of the three entries only server is marked IsRequired; the two holder elements are
			// optional and have no default value.
			properties.Add(new ConfigurationProperty(ServerName, typeof(ServerEndpointElement), null, ConfigurationPropertyOptions.IsRequired));
			s_properties = properties;
		}

		/// <summary>
		/// Gets configuration section.
		/// </summary>
		public static SatelliteConfigurationSection GetSection(string sectionName = SectionName)
		{
			// The as cast turns a missing section, or one of another type, into null, so callers
			// must check for null.
			return ConfigurationManager.GetSection(SectionName) as SatelliteConfigurationSection;
		}

		/// <summary>
		/// Gets task status holder parameters.
		/// </summary>
		[ConfigurationProperty(TaskStatusHolderName, IsRequired = true)]
		public TaskStatusHolderElement TaskStatusHolder { get { return (TaskStatusHolderElement)this[TaskStatusHolderName]; } }

		/// <summary>
		/// Gets event holder parameters.
		/// </summary>
		[ConfigurationProperty(EventHolderName, IsRequired = true)]
		public EventHolderElement EventHolder { get { return (EventHolderElement)this[EventHolderName]; } }

		/// <summary>
		/// Gets server endpoint.
		/// </summary>
		[ConfigurationProperty(ServerName, IsRequired = true)]
		public ServerEndpointElement ServerEndpoint { get { return (ServerEndpointElement)this[ServerName]; } }

		/// <summary>
		/// Returning the shared collection makes the indexer used by the getters resolve against
		/// the three entries built above.
		/// </summary>
		protected override ConfigurationPropertyCollection Properties { get { return s_properties; } }

		/// <summary>
		/// Main constructor.
		/// </summary>
		public SatelliteConfigurationSection() { }
	}
}
