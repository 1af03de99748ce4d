/*
 * Snapshot result: the image bytes in Content with their Guid, stream number and Date, and a width
 * and height held as doubles.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class SnapshotImageOut: DocumentOutBase
	{
		[DataMember]
		public Guid Guid;

		[DataMember]
		public int StreamNumber;

		[DataMember]
		public DateTime Date;

		[DataMember]
		public byte[] Content;

		[DataMember]
		public double Width;

		[DataMember]
		public double Height;
	}
}
