using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	/// <summary>
	/// A device lists its Channels, and each channel lists its streams.
	/// </summary>
	[DataContract]
	public class Device
	{
		[DataMember]
		public Guid Guid;

		/// <summary>
		/// The IsDeleted flag keeps a deleted device in the list instead of dropping it.
		/// </summary>
		[DataMember]
		public bool IsDeleted;

		[DataMember]
		public string Ip;

		[DataMember]
		public string Name;

		[DataMember]
		public DeviceStatus Status;

		[DataMember]
		public List<Channel> Channels;

	    /// <summary>
	    /// Есть ли у устройства возможность возвращать RTSP поток
	    /// </summary>
	    [DataMember]
	    public bool IsRtspVideo;

	    /// <summary>
	    /// Идентификатор устройства в проекте
	    /// </summary>
	    [DataMember]
	    public int Vendor = -1;
    }
}
