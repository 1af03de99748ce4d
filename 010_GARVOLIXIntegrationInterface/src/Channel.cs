using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface
{
	/// <summary>
	/// This type sits outside the XmlSchemas namespace, so its members name the schema types with a
	/// qualified path.
	/// </summary>
	[DataContract]
	public class Channel
	{
		[DataMember]
		public int Number;

		[DataMember]
		public Guid Guid;

		[DataMember]
		public string Name;

		/// <summary>
		/// Status uses the same DeviceStatus type as the device.
		/// </summary>
		[DataMember]
		public XmlSchemas.DeviceStatus Status;

		[DataMember]
		public XmlSchemas.CumulativeStatus CumulativeStatus;

		/// <summary>
		/// Each entry pairs a stream number with its RTSP address.
		/// </summary>
		[DataMember]
		public List<XmlSchemas.Stream> Streams;

        /// <summary>
        /// Возможность применения PTZ
        /// </summary>
	    [DataMember]
	    public bool IsPtz;
        
        /// <summary>
        /// Количество пресетов
        /// </summary>
	    [DataMember]
	    public int CountPresets;

        /// <summary>
        /// Количество автообходов
        /// </summary>
        [DataMember]
        public int CountTemplateBypass;

		/// <summary>
		/// Количество следов патрулирования
		/// </summary>
		[DataMember]
		public int CountTemplatesAutoscan;

		/// <summary>
		/// Направлено ли видео в канал на данный момент
		/// </summary>
		[DataMember]
        public bool IsOnGuard;

        /// <summary>
        /// Пишется ли на сервер в данный момент
        /// </summary>
        [DataMember]
        public bool IsRecordOnline;

        /// <summary>
        /// Идентификатор канала в проекте
        /// </summary>
        [DataMember]
        public int Vendor = -1;

	}
}
