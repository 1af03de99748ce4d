using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.MessageEnum
{
  #region Сообщения

  /// <summary>
  /// Перечисление кодов сообщений об ошибки.
  /// </summary>
  [DataContract]
  public enum MessageError
  {
    /// <summary>
    /// Нет ошибки.
    /// </summary>
    [EnumMember]
    NotError = 0,
    #region Session

    /// <summary>
    /// Ошибка авторизации сессии.
    /// </summary>
    [EnumMember]
    SessionAutorization = 101,
    /// <summary>
    /// Сессия не найдена.
    /// </summary>
    [EnumMember]
    SessionNotExist = 103,

    #endregion // Session

    #region ServerList

    /// <summary>
    /// Сервер не найден.
    /// </summary>
    [EnumMember]
    PerimeterNotFounded = 200,
    /// <summary>
    /// Сервер уже подписан.
    /// </summary>
    [EnumMember]
    PerimeterSubscribe = 201,
    /// <summary>
    /// Сервер не подписан.
    /// </summary>
    [EnumMember]
    PerimeterSubscribeNotExist = 202,

    #endregion // ServerList

    #region Perimeter

    /// <summary>
    /// Устройстов удалено.
    /// </summary>
    [EnumMember]
    PerimeterDeviceIsDeleted = 300,
    /// <summary>
    /// Устройстов удаляется.
    /// </summary>
    [EnumMember]
    PerimeterDeviceIsDeleting = 301,
    /// <summary>
    /// Устройстов подключается.
    /// </summary>
    [EnumMember]
    PerimeterDeviceIsConnecting = 302,
    /// <summary>
    /// Устройстов не подключается.
    /// </summary>
    [EnumMember]
    PerimeterDeviceIsError = 303,
    /// <summary>
    /// Канал находится в ошибке.
    /// </summary>
    [EnumMember]
    PerimeterChannelIsError = 304,
    /// <summary>
    /// Стрим находится в ошибке.
    /// </summary>
    [EnumMember]
    PerimeterChannelStreamIsError = 305,
    /// <summary>
    /// Устройство не найдено.
    /// </summary>
    [EnumMember]
    DeviceNotFound = 306,
    /// <summary>
    /// Канал не найден.
    /// </summary>
    [EnumMember]
    ChannelNotFound = 307,
    /// <summary>
    /// Стрим не найден.
    /// </summary>
    [EnumMember]
    StreamNotFound = 308,

    #endregion // Perimeter

    #region VideoRecord
    /// <summary>
    /// Нет таймаут или он не подходит.
    /// </summary>
    [EnumMember]
    ArhiveRecordingStartIsError = 400,
    /// <summary>
    /// Ошибка отправки команды об окончании.
    /// </summary>
    [EnumMember]
    ArhiveRecordingIsError = 401,
    /// <summary>
    /// Ошибка в архиве чтения канала.
    /// </summary>
    [EnumMember]
    ArhiveChannelIsError = 402,
    /// <summary>
    /// Нет доступа к каналу.
    /// </summary>
    [EnumMember]
    ArhiveChannelNotAccess = 403,
    /// <summary>
    /// Файл с такими параметрами не найден.
    /// </summary>
    [EnumMember]
    ArhiveNotFindFile = 404,
    /// <summary>
    /// Ответ на запрос будет позже.
    /// </summary>
    [EnumMember]
    ArchivePacketNotReady = 405,
    #endregion // VideoRecord

    #region PTZ
    /// <summary>
    /// PTZ не поддерживается.
    /// </summary>
    [EnumMember]
    PtzNotSupport = 501,
    /// <summary>
    /// Такого PTZ пресета нет.
    /// </summary>
    [EnumMember]
    PtzNotExistPreset = 502,
    /// <summary>
    /// Такого шаблона обхода нет.
    /// </summary>
    [EnumMember]
    PtzNotExistTemplateBypass = 503,
    /// <summary>
    /// Ошибка на устройстве при выполнении команды.
    /// </summary>
    [EnumMember]
    PtzCommandError = 505,
    #endregion // PTZ

    #region Snapshots
    /// <summary>
    /// Ошибка при созданиии снимка.
    /// </summary>
    [EnumMember]
    SnapshotsDoError = 601,
    /// <summary>
    /// Номер канала не существует.
    /// </summary>
    [EnumMember]
    SnapshotsArchiveChannelNumberNotExist = 602,
    /// <summary>
    /// Нет доступа к каналу.
    /// </summary>
    [EnumMember]
    SnapshotsArchiveChannelNumberNotAccess = 603,
    /// <summary>
    /// Снимок еще не готов.
    /// </summary>
    [EnumMember]
    SnapshotNotExist = 604,

    #endregion // Snapshots

    #region AlarmRule
    /// <summary>
    /// Ошибка в правиле.
    /// </summary>
    [EnumMember]
    AlarmRulesError = 701,
    /// <summary>
    /// Правило не найдено.
    /// </summary>
    [EnumMember]
    AlarmRulesNotExist = 702,
    /// <summary>
    /// GUID события правила пустое.
    /// </summary>
    [EnumMember]
    AlarmRuleExternalEventGuidIsEmpty = 703,
    /// <summary>
    /// Нет доступа у оператора.
    /// </summary>
    [EnumMember]
    AlarmRulesAccessDenied = 704,

    #endregion // AlarmRule

    #region Streaming
    /// <summary>
    /// Адрес для стримиинга не найден.
    /// </summary>
    [EnumMember]
    StreamingAdressNotFound = 801,

    #endregion // Streaming

    #region Secutity

    /// <summary>
    /// Нет доступа к каналу.
    /// </summary>
    [EnumMember]
    SecurityAccessChannel = 901,

    #endregion // Secutity

    #region Неизвестная ошибка

    /// <summary>
    /// Неизвестная ошибка.
    /// </summary>
    [EnumMember]
    ErrorUnknown = 1000,

    #endregion // Неизвестная ошибка

    #region RecordFile

    /// <summary>
    /// Отсутсвует файл записи.
    /// </summary>
    [EnumMember]
    SurvGridNotExist = 1100,

    #endregion // RecordFile
  }
  #endregion // Сообщения
}
