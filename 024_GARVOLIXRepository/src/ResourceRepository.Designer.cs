namespace GARVOLIX.Repository {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceRepository {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceRepository() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.Repository.ResourceRepository", typeof(ResourceRepository).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на Тревога с Id = {0} не найдена.
        /// </summary>
        internal static string AlarmExternalRuleRepository_AlarmNotFound {
            get {
                return ResourceManager.GetString("AlarmExternalRuleRepository_AlarmNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тревога с Id = {0} не найдена.
        /// </summary>
        internal static string AlarmInputRuleRepository_AlarmNotFound {
            get {
                return ResourceManager.GetString("AlarmInputRuleRepository_AlarmNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тревога с Id = {0} не найдена.
        /// </summary>
        internal static string CommonAlarmRuleRepository_AlarmNotFound {
            get {
                return ResourceManager.GetString("CommonAlarmRuleRepository_AlarmNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DailySchedule с Id = {0} не найден..
        /// </summary>
        internal static string DailyScheduleRepository_DailyScheduleNotFound {
            get {
                return ResourceManager.GetString("DailyScheduleRepository_DailyScheduleNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство с Id = {0} не найдено.
        /// </summary>
        internal static string DeviceRepositoryNew_DeviceNotFound {
            get {
                return ResourceManager.GetString("DeviceRepositoryNew_DeviceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DeviceServer с Id = {0} не найден.
        /// </summary>
        internal static string DeviceServerRepository_DeviceServerNotFound {
            get {
                return ResourceManager.GetString("DeviceServerRepository_DeviceServerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на HolidayDate с Id = {0} не найден.
        /// </summary>
        internal static string HolidayDateRepository_HolidayDateNotFound {
            get {
                return ResourceManager.GetString("HolidayDateRepository_HolidayDateNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одно или несколько полей класса содержат недопустимые значения..
        /// </summary>
        internal static string MarshalGridManager_AddGrid_Одно_или_несколько_полей_класса_содержат_недопустимые_значения {
            get {
                return ResourceManager.GetString("MarshalGridManager_AddGrid_Одно_или_несколько_полей_класса_содержат_недопустимые_" +
                        "значения_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Раскладка с таким Id [{0}] не найдена.
        /// </summary>
        internal static string MarshalGridManager_Save_Раскладка_с_таким_идентификатором_не_найдена__Guid__0_ {
            get {
                return ResourceManager.GetString("MarshalGridManager_Save_Раскладка_с_таким_идентификатором_не_найдена__Guid__0_" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тревога с Id = {0} не найдена.
        /// </summary>
        internal static string MotionDetectionRuleRepository_AlarmNotFound {
            get {
                return ResourceManager.GetString("MotionDetectionRuleRepository_AlarmNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Репозиторий с Id = {0} не найден.
        /// </summary>
        internal static string RepositoryBase_NotFound {
            get {
                return ResourceManager.GetString("RepositoryBase_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Роль не найдена.
        /// </summary>
        internal static string RoleRepository_RoleNotFound {
            get {
                return ResourceManager.GetString("RoleRepository_RoleNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось сохранить роль в базе данных.
        /// </summary>
        internal static string RoleRepository_RoleNotStatusSave {
            get {
                return ResourceManager.GetString("RoleRepository_RoleNotStatusSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство не найдено по идентификатору {0}.
        /// </summary>
        internal static string RtspRepository_RtspNotFound {
            get {
                return ResourceManager.GetString("RtspRepository_RtspNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тревога с Id = {0} не найдена.
        /// </summary>
        internal static string RuleReactionRepository_AlarmNotFound {
            get {
                return ResourceManager.GetString("RuleReactionRepository_AlarmNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ScheduleInterval с Id = {0} не найден.
        /// </summary>
        internal static string ScheduleIntervalRepository_IntervalNotFound {
            get {
                return ResourceManager.GetString("ScheduleIntervalRepository_IntervalNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расписание с Id = {0} не найдено.
        /// </summary>
        internal static string ScheduleRepository_SchedulreNotFound {
            get {
                return ResourceManager.GetString("ScheduleRepository_SchedulreNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект безопасности не был найден【{0}】.
        /// </summary>
        internal static string SecurityObjectRepository_NotFound {
            get {
                return ResourceManager.GetString("SecurityObjectRepository_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось сохранить объект безопасности в базу данных.
        /// </summary>
        internal static string SecurityObjectRepository_NotStatusSave {
            get {
                return ResourceManager.GetString("SecurityObjectRepository_NotStatusSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SurveillanceCell с Id = {0} не найден.
        /// </summary>
        internal static string SurveillanceCellRepository_CellNotFounded {
            get {
                return ResourceManager.GetString("SurveillanceCellRepository_CellNotFounded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SurvGrid с Id = {0} не найден.
        /// </summary>
        internal static string SurvGridRepository_SurvGridNotFound {
            get {
                return ResourceManager.GetString("SurvGridRepository_SurvGridNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SurvGridTemplate с Id = {0} не найден.
        /// </summary>
        internal static string TemplateRepository_TemplateNotFound {
            get {
                return ResourceManager.GetString("TemplateRepository_TemplateNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TriggerAlarmEvent с Id = {0} не найден.
        /// </summary>
        internal static string TriggerAlarmChannelRepository_TriggerAlarmEventNotFound {
            get {
                return ResourceManager.GetString("TriggerAlarmChannelRepository_TriggerAlarmEventNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TriggerAlarmRecord с Id = {0} не найден.
        /// </summary>
        internal static string TriggerAlarmChannelRepository_TriggerAlarmRecordNotFound {
            get {
                return ResourceManager.GetString("TriggerAlarmChannelRepository_TriggerAlarmRecordNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TriggerRecordChannel с Id = {0} не найден.
        /// </summary>
        internal static string TriggerRecordChannelRepository_TriggerRecordChannelNotFound {
            get {
                return ResourceManager.GetString("TriggerRecordChannelRepository_TriggerRecordChannelNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TriggerAlarmEvent с Id = {0} не найден.
        /// </summary>
        internal static string TriggerRecordEventRepository_TriggerAlarmEventNotFound {
            get {
                return ResourceManager.GetString("TriggerRecordEventRepository_TriggerAlarmEventNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TriggerAlarmRecord с Id = {0} не найден.
        /// </summary>
        internal static string TriggerWindowChannelRepository_TriggerAlarmRecordNotFound {
            get {
                return ResourceManager.GetString("TriggerWindowChannelRepository_TriggerAlarmRecordNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TriggerTrackerEvent с Id = {0} не найден.
        /// </summary>
        internal static string TriggerWindowChannelRepository_TriggerWindowEventNotFound {
            get {
                return ResourceManager.GetString("TriggerWindowChannelRepository_TriggerWindowEventNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось сохранить пользователя в базу данных.
        /// </summary>
        internal static string UserRepository__UserNotStatusSave {
            get {
                return ResourceManager.GetString("UserRepository__UserNotStatusSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь не найден по логину {0}.
        /// </summary>
        internal static string UserRepository_UserLoginNotFound {
            get {
                return ResourceManager.GetString("UserRepository_UserLoginNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь не найден.
        /// </summary>
        internal static string UserRepository_UserNotFound {
            get {
                return ResourceManager.GetString("UserRepository_UserNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TriggerAlarmEvent с Id = {0} не найден.
        /// </summary>
        internal static string WindowPropertiesRepository_PropertiesNotFound {
            get {
                return ResourceManager.GetString("WindowPropertiesRepository_PropertiesNotFound", resourceCulture);
            }
        }
    }
}
