namespace GARVOLIX.Plugin4 {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или убрать член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PluginResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PluginResource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.Plugin4.PluginResource", typeof(PluginResource).Assembly);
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
        ///   Выполняет поиск локализованной строки, похожей на Не получилось авторизоваться на устройстве.
        /// </summary>
        internal static string BaseSessionAutorization_SessionNotOpened {
            get {
                return ResourceManager.GetString("BaseSessionAutorization_SessionNotOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Выполняет поиск локализованной строки, похожей на Передан поток, отличный от основного.
        /// </summary>
        internal static string BaseStream_ParamemterStreamNotExist {
            get {
                return ResourceManager.GetString("BaseStream_ParamemterStreamNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Выполняет поиск локализованной строки, похожей на Поток не был запущен. Отправку запроса восстановления невозможно произвести.
        /// </summary>
        internal static string BaseStream_StreamNotExist {
            get {
                return ResourceManager.GetString("BaseStream_StreamNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Выполняет поиск локализованной строки, похожей на Устройство захватилось, но параметры не были распакованы.
        /// </summary>
        internal static string DeviceSettings_SessionStartResultNotUnpacking {
            get {
                return ResourceManager.GetString("DeviceSettings_SessionStartResultNotUnpacking", resourceCulture);
            }
        }
        
        internal static string SessionAutorizationCloseError {
            get {
                return ResourceManager.GetString("SessionAutorizationCloseError", resourceCulture);
            }
        }
        
        internal static string SessionAutorizationError {
            get {
                return ResourceManager.GetString("SessionAutorizationError", resourceCulture);
            }
        }
        
        internal static string SessionSettingError {
            get {
                return ResourceManager.GetString("SessionSettingError", resourceCulture);
            }
        }
        
        internal static string XmDeviceExportRecordStream_DownloadGoes {
            get {
                return ResourceManager.GetString("XmDeviceExportRecordStream_DownloadGoes", resourceCulture);
            }
        }
        
        internal static string XmDeviceExportRecordStream_DownloadTimeoutTimedOut {
            get {
                return ResourceManager.GetString("XmDeviceExportRecordStream_DownloadTimeoutTimedOut", resourceCulture);
            }
        }
    }
}
