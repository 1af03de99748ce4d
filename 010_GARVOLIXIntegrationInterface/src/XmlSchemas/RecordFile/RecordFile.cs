/*
 * One archive recording span, identified by its Guid, starting at TimeStart, with an optional end
 * time.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile
{
	[DataContract]
	public class RecordFile
	{
		[DataMember]
		public Guid Guid;

		[DataMember]
		public DateTime TimeStart;

		[DataMember]
		public DateTime? TimeStop; // null значит, что записывается сейчас 
	}
}
