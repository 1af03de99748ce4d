using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using System.ServiceModel;
using System.IO;
using System.Xml.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
  /// <summary>
  /// Видео файл.
  /// </summary>
  [DataContract]
  public class VideoFileIn : VideoRecordBaseIn
  {
    /// <summary>
    /// Сегмент файла (начинается с 0);
    /// </summary>
    [DataMember]
    public Int32 NumberSegment;
  }

  /// <summary>
  /// Запрос на потоковую передачу видеофайла.
  /// </summary>
  [MessageContract]
  public class VideoFileStreamingIn
  {
    /// <summary>
    /// GUID сессии.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Session;
    /// <summary>
    /// GUID запроса.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Request;
    /// <summary>
    /// GUID устройства.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid DeviceGuid;
    /// <summary>
    /// Номер канала на устройстве.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Int32 ChannelNumber;
    /// <summary>
    /// GUID события.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid EventGuid;
  }

  /// <summary>
  /// Запрос на потоковую передачу видеофайла по GUID события.
  /// </summary>
  [MessageContract]
  public class VideoFileStreamingByEventIn
  {
    /// <summary>
    /// GUID сессии.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Session;
    /// <summary>
    /// GUID запроса.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Request;
    /// <summary>
    /// GUID события.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid EventGuid;
  }

  /// <summary>
  /// Файл видеозаписи
  /// </summary>
  [DataContract]
  public class VideoFileOut : DocumentOutBase
  {
    /// <summary>
    /// Есть ли следующая часть.
    /// </summary>
    [DataMember]
    public Boolean HasNextSegment;
    /// <summary>
    /// Следующий номер сегмента: 0 - значит весь файл, если в файле мало сегментов то будет ошибка.
    /// </summary>
    [DataMember]
    public Int32 NextNumberSegment;
    /// <summary>
    /// Сегмент файла с заданным номером или весь.
    /// </summary>
    [DataMember]
    public byte[] FileContent;
  }

  /// <summary>
  /// Ответ на потоковую передачу видеофайла.
  /// </summary>
  [MessageContract]
  public class VideoFileStreamingOut
  {
    /// <summary>
    /// GUID сессии.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Session;
    /// <summary>
    /// GUID запроса.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Request;
    /// <summary>
    /// Код операции.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Int32 ErrorCode;
    /// <summary>
    /// Текст с описанием ошибки в конкретной операции.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public String ErrorInformation;
    /// <summary>
    /// Поток видеоданных.
    /// </summary>
    [MessageBodyMember]
    [XmlIgnore]
    public System.IO.Stream FileContent;
  }

  /// <summary>
  /// Ответ на потоковую передачу видеофайла по GUID события.
  /// </summary>
  [MessageContract]
  public class VideoFileStreamingByEventOut
  {
    /// <summary>
    /// GUID сессии.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Session;
    /// <summary>
    /// GUID запроса.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Guid Request;
    /// <summary>
    /// Код операции.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public Int32 ErrorCode;
    /// <summary>
    /// Текст с описанием ошибки в конкретной операции.
    /// </summary>
    [MessageHeader(MustUnderstand = true)]
    public String ErrorInformation;
    /// <summary>
    /// Поток видеоданных.
    /// </summary>
    [MessageBodyMember]
    [XmlIgnore]
    public System.IO.Stream FileContent;
  }
}
