using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
  /// <summary>
  /// Базовый запрос по записи канала в архив сервера.
  /// </summary>
  [DataContract]
  public abstract class VideoRecordBaseIn : DocumentInBase
  {
    /// <summary>
    /// для какого устройства нужно запись.
    /// </summary>
    [DataMember]
    public Guid DeviceGuid;
    /// <summary>
    /// номер канала.
    /// </summary>
    [DataMember]
    public Int32 ChannelNumber;
    /// <summary>
    /// guid события.
    /// </summary>
    [DataMember]
    public Guid EventGuid;
  }

  /// <summary>
  /// Запрос на начало записи в архив сервера.
  /// </summary>
  [DataContract]
  public class VideoRecordStartIn : VideoRecordBaseIn
  {
    /// <summary>
    /// таймаут записи. 0 - запись не окончатло, из отменена MsgStopRecord.
    ///  Этот параметр не обязателен, если он не задан, запись выполняется как при TimeOut=0.
    ///  Время задаётся в секундах. 
    /// </summary>
    [DataMember]
    public Int32 TimeOut;
  }

  /// <summary>
  /// Ответ на запрос на начало записи в архив сервера.
  /// </summary>
  [DataContract]
  public class VideoRecordStartOut : DocumentOutBase
  {
    /// <summary>
    /// время записи.
    /// </summary>
    [DataMember]
    public DateTime StarTime;
  }

  /// <summary>
  /// Запрос на окончание записи в архив сервера.
  /// </summary>
  [DataContract]
  public class VideoRecordStopIn : VideoRecordBaseIn
  {
  }

  /// <summary>
  /// Ответ на запрос на окончание записи в архив сервера.
  /// </summary>
  [DataContract]
  public class VideoRecordStopOut : DocumentOutBase
  {
  }
}
