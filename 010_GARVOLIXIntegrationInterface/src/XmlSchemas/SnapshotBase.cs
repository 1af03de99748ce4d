/*
 * Snapshot request target: a device channel plus an event Guid, shared by the snapshot Do and
 * Image requests.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class SnapshotBase : DocumentInBase
	{
		[DataMember]
		public Guid DeviceGuid;

		[DataMember]
		public int ChannelNumber;

		[DataMember]
		public Guid EventGuid;
	}
}
