using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Video
{
  /// <summary>
  /// Запрос на начало стриминга с канала для RTMP.
  /// </summary>
  [DataContract]
  public class ChannelStreamingStartIn : DocumentInBase
  {
    /// <summary>
    /// для какого устройства нужно стрим.
    /// </summary>
    [DataMember]
    public Guid DeviceGuid;
    /// <summary>
    /// номер канала.
    /// </summary>
    [DataMember]
    public Int32 ChannelNumber;
    /// <summary>
    /// номер sttrewm.
    /// </summary>
    [DataMember]
    public Int32 StreamNumber;
  }

  /// <summary>
  /// RTSP start reply; identifies the stream by channel GUID and stream number, unlike the RTMP
  /// reply, which uses device GUID and channel number, and hands back a ready URI string instead of
  /// a separate address and port.
  /// </summary>
  [DataContract]
  public class ChannelRtspStreamingStartOut : DocumentOutBase
  {
    /// <summary>
    /// для какого канала нужно стрим.
    /// </summary>
    [DataMember]
    public Guid ChannelGuid;
    /// <summary>
    /// номер sttrewm.
    /// </summary>
    [DataMember]
    public Int32 StreamNumber;
    /// <summary>
    /// RTSP ссылка в String виде
    /// </summary>
    [DataMember]
    public String Uri;
  }


  /// <summary>
  /// Ответ на начало стриминга с канала для RTMP.
  /// </summary>
  [DataContract]
  public class ChannelStreamingStartOut : DocumentOutBase
  {
    /// <summary>
    /// для какого устройства нужно стрим.
    /// </summary>
    [DataMember]
    public Guid DeviceGuid;
    /// <summary>
    /// номер канала.
    /// </summary>
    [DataMember]
    public Int32 ChannelNumber;
    /// <summary>
    /// номер sttrewm.
    /// </summary>
    [DataMember]
    public Int32 StreamNumber;
    /// <summary>
    /// Адрес сервера для начала стриминга.
    /// </summary>
    [DataMember]
    public String EndPointAdress;
    /// <summary>
    /// Порт сервера для начала стриминга.
    /// </summary>
    [DataMember]
    public Int32 EndPointPort;
  }
}
