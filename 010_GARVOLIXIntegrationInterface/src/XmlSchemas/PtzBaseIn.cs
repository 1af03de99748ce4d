/*
 * Common PTZ request target: one channel of a device, addressed by device Guid and channel number.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class PtzBaseIn : DocumentInBase
	{
		[DataMember]
		public Guid DeviceGuid;

		[DataMember]
	    public int ChannelNumber;
	}
}
