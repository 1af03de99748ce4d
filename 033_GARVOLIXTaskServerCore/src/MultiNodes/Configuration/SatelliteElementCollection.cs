/*
 * Holds satellite entries keyed by their name. The entries are written directly as "satellite"
 * child elements, because the collection is a BasicMap.
 */
using System;
using System.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Configuration
{
	[ConfigurationCollection(typeof(SatelliteElement), CollectionType = ConfigurationElementCollectionType.BasicMap)]
	public class SatelliteElementCollection : ConfigurationElementCollection
	{
		private static ConfigurationPropertyCollection s_properties;

		#region Ctor&Dtor
		static SatelliteElementCollection()
		{
			s_properties = new ConfigurationPropertyCollection();
		}
		
		public SatelliteElementCollection()
		{
		}
		#endregion Ctor&Dtor

		#region base overrides
		protected override ConfigurationPropertyCollection Properties { get { return s_properties; } }
		#endregion base overrides

		#region public properties
		public SatelliteElement this[int index]
		{
			get { return (SatelliteElement)BaseGet(index); }
			// Replaces in place: any element at that index is removed first, then the new one is
			// inserted at the same position.
			set { if(BaseGet(index) != null) BaseRemoveAt(index); BaseAdd(index, value); }
		}
		
		/// <summary>
		/// Hides the base string indexer, which looks up properties, so a string here finds a
		/// satellite by its name key.
		/// </summary>
		public new SatelliteElement this[String name] { get { return (SatelliteElement)BaseGet(name); } }
		#endregion public properties

		#region base overrides
		protected override ConfigurationElement CreateNewElement() { return new SatelliteElement(); }
		protected override Object GetElementKey(ConfigurationElement element) { return ((SatelliteElement)element).Name; }
		public override ConfigurationElementCollectionType CollectionType { get { return ConfigurationElementCollectionType.BasicMap; } }
		/// <summary>
		/// With BasicMap, this name is the only child element tag recognised as an entry.
		/// </summary>
		protected override String ElementName { get { return "satellite"; } }
		#endregion base overrides
	}
}
