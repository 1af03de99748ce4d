using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
  /// <summary>
  /// Holds the message codes as MessageEnum.MessageError, the form the service code names them in
  /// under a plain using of the XmlSchemas namespace.
  /// </summary>
  public static class MessageEnum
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
    MessageOk = 0,
    #region Session

    /// <summary>
    /// Ошибка авторизации сессии.
    /// </summary>
    [EnumMember]
    ErrorAutorization = 101,
    /// <summary>
    /// Неверный логин или пароль: отдается с кодом 101 и текстом ошибки авторизации.
    /// </summary>
    MessageIncorectPassword = ErrorAutorization,
    /// <summary>
    /// Сессия не найдена.
    /// </summary>
    [EnumMember]
    ErrorSessionNotExist = 103,

    #endregion // Session

    #region ServerList

    /// <summary>
    /// Сервер не найден.
    /// </summary>
    [EnumMember]
    ErrorPerimeterNotFounded = 200,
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
    ErrorPerimeterDeviceIsDeleted = 300,
    /// <summary>
    /// Устройстов удаляется.
    /// </summary>
    [EnumMember]
    ErrorPerimeterDeviceIsDeleting = 301,
    /// <summary>
    /// Устройстов подключается.
    /// </summary>
    [EnumMember]
    ErrorPerimeterDeviceIsConnecting = 302,
    /// <summary>
    /// Устройстов не подключается.
    /// </summary>
    [EnumMember]
    ErrorPerimeterDeviceIsError = 303,
    /// <summary>
    /// Канал находится в ошибке.
    /// </summary>
    [EnumMember]
    ErrorPerimeterChannelIsError = 304,
    /// <summary>
    /// Стрим находится в ошибке.
    /// </summary>
    [EnumMember]
    PerimeterChannelStreamIsError = 305,
    /// <summary>
    /// Устройство не найдено.
    /// </summary>
    [EnumMember]
    ErrorDeviceNotFound = 306,
    /// <summary>
    /// Канал не найден.
    /// </summary>
    [EnumMember]
    ErrorChannelNotFound = 307,
    /// <summary>
    /// Стрим не найден.
    /// </summary>
    [EnumMember]
    ErrorStreamNotFound = 308,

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
    ErrorArhiveChannelNotAccess = 403,
    /// <summary>
    /// Файл с такими параметрами не найден.
    /// </summary>
    [EnumMember]
    ErrorArhiveNotFindFile = 404,
    /// <summary>
    /// Ответ на запрос будет позже.
    /// </summary>
    [EnumMember]
    ErrorArchivePacketNotReady = 405,
    #endregion // VideoRecord

    #region PTZ
    /// <summary>
    /// PTZ не поддерживается.
    /// </summary>
    [EnumMember]
    ErrorPtzNotSupport = 501,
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
    ErrorPtzCommandError = 505,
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
    ErrorAlarmRulesError = 701,
    /// <summary>
    /// Правило не найдено.
    /// </summary>
    [EnumMember]
    ErrorAlarmRulesNotExist = 702,
    /// <summary>
    /// GUID события правила пустое.
    /// </summary>
    [EnumMember]
    ErrorAlarmRuleExternalEventGuidIsEmpty = 703,
    /// <summary>
    /// Нет доступа у оператора.
    /// </summary>
    [EnumMember]
    ErrorAlarmRulesAccessDenied = 704,

    #endregion // AlarmRule

    #region Streaming
    /// <summary>
    /// Адрес для стримиинга не найден.
    /// </summary>
    [EnumMember]
    ErrorStreamingAdressNotFound = 801,

    #endregion // Streaming

    #region Secutity

    /// <summary>
    /// Нет доступа к каналу.
    /// </summary>
    [EnumMember]
    ErrorSecurityAccessChannel = 901,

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
    ErrorSurvGridNotExist = 1100,

    #endregion // RecordFile
  }
  #endregion // Сообщения
  }
}
