/*
 * Image request reusing the base device, channel and event fields.
 */
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class SnapshotImageIn:SnapshotBase
	{
	}
}
