using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
  /// <summary>
  /// Shared request fields for device-archive and server-archive fragment requests. TimeStart and
  /// TimeStop are DateTime, so the zero value meaning archive start or end is DateTime.MinValue. A
  /// SegmentNumber of 0 asks for the fragment unsegmented.
  /// </summary>
  [DataContract]
  public abstract class ChannelVideoFragmentFromArchiveBaseIn : DocumentInBase
  {
    /// <summary>
    /// Устройства на котором расположен канал.
    /// </summary>
    [DataMember]
    public Guid DeviceGuid;
    /// <summary>
    /// Номер канала
    /// </summary>
    [DataMember]
    public Int32 ChannelNumber;
    /// <summary>
    /// Интересующее время начало, если 0 то с самого начала архива
    /// </summary>
    [DataMember]
    public DateTime TimeStart;
    /// <summary>
    /// Интересующее время конец, если 0 до конца архива
    /// </summary>
    [DataMember]
    public DateTime TimeStop;
    /// <summary>
    /// имя файла для сохранения картинки, если пустое, то НЕ сохранять
    /// </summary>
    [DataMember]
    public String ExportedFile;
    /// <summary>
    /// Номер сегмента, если 0 - то без сегментирования
    /// </summary>
    [DataMember]
    public Int32 SegmentNumber;
  }

  /// <summary>
  /// Запрос на выдачу фрагмента с архива устройства.
  /// </summary>
  [DataContract]
  public class ChannelVideoFragmentFromDeviceArchiveIn : ChannelVideoFragmentFromArchiveBaseIn
  {
  }

  /// <summary>
  /// Запрос на выдачу фрагмента с архива сервера.
  /// </summary>
  [DataContract]
  public class ChannelVideoFragmentFromLocalArchiveIn: ChannelVideoFragmentFromArchiveBaseIn
  {
  }

  /// <summary>
  /// Shared reply fields for archive fragments. When HasNextSegment is true, NextSegmentNumber is
  /// the SegmentNumber to send in the following request. This class has no DataContract attribute,
  /// unlike the request base.
  /// </summary>
  public abstract class ChannelVideoFragmentFromArchiveBaseOut : DocumentOutBase
  {
    /// <summary>
    /// файл из архива
    /// </summary>
    [DataMember]
    public byte[] FileContent;
    /// <summary>
    /// файл для сохранения (моет не быть)
    /// </summary>
    [DataMember]
    public String ExportedFile;
    /// <summary>
    /// Есть ли следующая часть 
    /// </summary>
    [DataMember]
    public bool HasNextSegment;
    /// <summary>
    /// Номер части
    /// </summary>
    [DataMember]
    public Int32 NextSegmentNumber;
  }

  /// <summary>
  /// Reply for a device-archive fragment; adds no members to the base reply.
  /// </summary>
  public class ChannelVideoFragmentFromDeviceArchiveOut : ChannelVideoFragmentFromArchiveBaseOut
  {
  }
  /// <summary>
  /// Reply for a server-archive fragment; adds no members to the base reply.
  /// </summary>
  public class ChannelVideoFragmentFromLocalArchiveOut : ChannelVideoFragmentFromArchiveBaseOut
  {
  }
}
