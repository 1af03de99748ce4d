namespace GARVOLIX.Integration {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан системой StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект в VS.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.Integration.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип контракта: {0}, не является интерфейсом.
        /// </summary>
        internal static string ContractNotInterfaceFormat {
            get {
                return ResourceManager.GetString("ContractNotInterfaceFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Интеграционная служба не запущена..
        /// </summary>
        internal static string IntegrationServiceDontStarted {
            get {
                return ResourceManager.GetString("IntegrationServiceDontStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка запуска интеграционной службы {0}: {1}.
        /// </summary>
        internal static string IntegrationServiceStartError {
            get {
                return ResourceManager.GetString("IntegrationServiceStartError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Интеграционная служба запущена по протоколу HTTP.
        /// </summary>
        internal static string IntegrationServiceStartOnHTTP {
            get {
                return ResourceManager.GetString("IntegrationServiceStartOnHTTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Интеграционная служба запущена по протоколу TCP.
        /// </summary>
        internal static string IntegrationServiceStartOnTCP {
            get {
                return ResourceManager.GetString("IntegrationServiceStartOnTCP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {Идентификатор внешнего события не должен быть пустым GUID.}.
        /// </summary>
        internal static string MessageError_AlarmRuleExternalEventGuidIsEmpty {
            get {
                return ResourceManager.GetString("MessageError_AlarmRuleExternalEventGuidIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Alarm rule access denied {Нет прав для получения правил тревог.}.
        /// </summary>
        internal static string MessageError_AlarmRulesAccessDenied {
            get {
                return ResourceManager.GetString("MessageError_AlarmRulesAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении списка правил тревог. {{0}}.
        /// </summary>
        internal static string MessageError_AlarmRulesError {
            get {
                return ResourceManager.GetString("MessageError_AlarmRulesError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Alarm rule alarmRule not exist {Нет правила тревоги с требуемым идентификатором {0}.}.
        /// </summary>
        internal static string MessageError_AlarmRulesNotExist {
            get {
                return ResourceManager.GetString("MessageError_AlarmRulesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {Архивная запись недоступна для файла с именем {0}.}.
        /// </summary>
        internal static string MessageError_ArchivePacketNotReady {
            get {
                return ResourceManager.GetString("MessageError_ArchivePacketNotReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Archive denied access {Отсутствуют права доступа к каналу id {0}, canal name {1}.}.
        /// </summary>
        internal static string MessageError_ArhiveChannelNotAccess {
            get {
                return ResourceManager.GetString("MessageError_ArhiveChannelNotAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {Не найден файл с именем {0} ни в одном из источников.}.
        /// </summary>
        internal static string MessageError_ArhiveNotFindFile {
            get {
                return ResourceManager.GetString("MessageError_ArhiveNotFindFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {Архивная запись имеет ошибку.}.
        /// </summary>
        internal static string MessageError_ArhiveRecordingIsError {
            get {
                return ResourceManager.GetString("MessageError_ArhiveRecordingIsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {Для архивной записи передано нулевое или пустое имя файла.}.
        /// </summary>
        internal static string MessageError_ArhiveRecordingStartIsError {
            get {
                return ResourceManager.GetString("MessageError_ArhiveRecordingStartIsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Channel not found {{Канал не найден.}.
        /// </summary>
        internal static string MessageError_ChannelNotFound {
            get {
                return ResourceManager.GetString("MessageError_ChannelNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Device not found {Перифирийное устройство не найдено.}.
        /// </summary>
        internal static string MessageError_DeviceNotFound {
            get {
                return ResourceManager.GetString("MessageError_DeviceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Error autorization {Ошибка авторизации сессии {0} устройства {1}.}.
        /// </summary>
        internal static string MessageError_ErrorAutorization {
            get {
                return ResourceManager.GetString("MessageError_ErrorAutorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Session not exist {Сессия id = {0} не найдена.}.
        /// </summary>
        internal static string MessageError_ErrorSessionNotExist {
            get {
                return ResourceManager.GetString("MessageError_ErrorSessionNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка доступа. Неизвестная ошибка.
        /// </summary>
        internal static string MessageError_ErrorUnknown {
            get {
                return ResourceManager.GetString("MessageError_ErrorUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Perimeter channel is error {Перифирийный канал имеет состояние ошибки.}.
        /// </summary>
        internal static string MessageError_PerimeterChannelIsError {
            get {
                return ResourceManager.GetString("MessageError_PerimeterChannelIsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Perimeter device is сonnecting {Перифирийное устройство находится в состоянии подключения.}.
        /// </summary>
        internal static string MessageError_PerimeterDeviceIsConnecting {
            get {
                return ResourceManager.GetString("MessageError_PerimeterDeviceIsConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Perimeter device is deleted {Перифирийное устройство находится в состоянии ошибки(уделено).}.
        /// </summary>
        internal static string MessageError_PerimeterDeviceIsDeleted {
            get {
                return ResourceManager.GetString("MessageError_PerimeterDeviceIsDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Perimeter device is сonnecting {Находится в состоянии удаления.}.
        /// </summary>
        internal static string MessageError_PerimeterDeviceIsDeleting {
            get {
                return ResourceManager.GetString("MessageError_PerimeterDeviceIsDeleting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Perimeter device is сonnecting {Перифирийное устройство имеет статус ошибки.}.
        /// </summary>
        internal static string MessageError_PerimeterDeviceIsError {
            get {
                return ResourceManager.GetString("MessageError_PerimeterDeviceIsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Perimeter not found {Не найдена информация о составе контроллера конфигурации.}.
        /// </summary>
        internal static string MessageError_PerimeterNotFounded {
            get {
                return ResourceManager.GetString("MessageError_PerimeterNotFounded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка на стороне перифирийного устройства при работе с контроллером PTZ.
        /// </summary>
        internal static string MessageError_PtzCommandError {
            get {
                return ResourceManager.GetString("MessageError_PtzCommandError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка на стороне перифирийного устройства.
        /// </summary>
        internal static string MessageError_PtzNotSupport {
            get {
                return ResourceManager.GetString("MessageError_PtzNotSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Security access denied {Отсутствуют права доступа к каналу id = {0}, имя канала = {1}, id передатчика = {2}.}.
        /// </summary>
        internal static string MessageError_SecurityAccessChannel {
            get {
                return ResourceManager.GetString("MessageError_SecurityAccessChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Streaming adress not found {Не найден адрес потоковой передачи для канала id {0}.}.
        /// </summary>
        internal static string MessageError_StreamingAdressNotFound {
            get {
                return ResourceManager.GetString("MessageError_StreamingAdressNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Secure access error.Stream type not found {Не найден тип потока для видеотрансляции.}.
        /// </summary>
        internal static string MessageError_StreamNotFound {
            get {
                return ResourceManager.GetString("MessageError_StreamNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервер не содержит заданную видеораскладку с идентификатором {0}.
        /// </summary>
        internal static string MessageError_SurvGridNotExist {
            get {
                return ResourceManager.GetString("MessageError_SurvGridNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Архивный файл успешно получен.
        /// </summary>
        internal static string MessageGetVideoFile_Success {
            get {
                return ResourceManager.GetString("MessageGetVideoFile_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка существования правила тревоги выполнена успешно.
        /// </summary>
        internal static string MessageSessionAlarmRuleCheckExist_Success {
            get {
                return ResourceManager.GetString("MessageSessionAlarmRuleCheckExist_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск правила тревоги выполнен успешно.
        /// </summary>
        internal static string MessageSessionAlarmRuleExecute_Success {
            get {
                return ResourceManager.GetString("MessageSessionAlarmRuleExecute_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытие сессии выполнено успешно.
        /// </summary>
        internal static string MessageSessionClose_Success {
            get {
                return ResourceManager.GetString("MessageSessionClose_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открытие сессии выполнено успешно.
        /// </summary>
        internal static string MessageSessionInitialiazation_Success {
            get {
                return ResourceManager.GetString("MessageSessionInitialiazation_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подтверждение продления сессии выполнено успешно.
        /// </summary>
        internal static string MessageSessionKeepAlive_Success {
            get {
                return ResourceManager.GetString("MessageSessionKeepAlive_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команда на начало записи видеопотока с камеры выполнена успешно.
        /// </summary>
        internal static string MessageVideoRecordStart_Success {
            get {
                return ResourceManager.GetString("MessageVideoRecordStart_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команда на остановку записи видеопотока выполнена успешно.
        /// </summary>
        internal static string MessageVideoRecordStop_Success {
            get {
                return ResourceManager.GetString("MessageVideoRecordStop_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не возможно инициализировать параметры WCF. Отсутствуют параметры: {0}..
        /// </summary>
        internal static string WCFParamsNotExist {
            get {
                return ResourceManager.GetString("WCFParamsNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не могу зарегистсировать WCF сервис для типа контракта {0}, так как данный тип контракта не может быть подгружен: {1}.
        /// </summary>
        internal static string WCFRegisterTypeLoadingFailedFormat {
            get {
                return ResourceManager.GetString("WCFRegisterTypeLoadingFailedFormat", resourceCulture);
            }
        }
    }
}
