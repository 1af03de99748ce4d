using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
  /// <summary>
  /// Cостояние устройства.
  /// </summary>
  [DataContract]
  public enum DeviceStatus
  {
    /// <summary>
    /// Подключается.
    /// </summary>
    [EnumMember]
    Connecting = 1,
    /// <summary>
    /// Подключено.
    /// </summary>
    [EnumMember]
    Connected = 2,
    /// <summary>
    /// Ошибка.
    /// </summary>
    [EnumMember]
    Error = 3,
  }

  /// <summary>
  /// Суммарное состояние.
  /// </summary>
  [DataContract]
  public enum CumulativeStatus
  {
    /// <summary>
    /// Норма.
    /// </summary>
    [EnumMember]
    Normal = 1,
    /// <summary>
    /// Проблема.
    /// </summary>
    [EnumMember]
    Problem = 2,
  }
}
