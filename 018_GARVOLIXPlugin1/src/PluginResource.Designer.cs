namespace GARVOLIX.Plugin1 {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.Plugin1.PluginResource", typeof(PluginResource).Assembly);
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
        
        internal static string BaseSessionAutorization_SessionNotOpened {
            get {
                return ResourceManager.GetString("BaseSessionAutorization_SessionNotOpened", resourceCulture);
            }
        }
        
        internal static string BaseStream_ParamemterStreamNotExist {
            get {
                return ResourceManager.GetString("BaseStream_ParamemterStreamNotExist", resourceCulture);
            }
        }
        
        internal static string BaseStream_StreamNotExist {
            get {
                return ResourceManager.GetString("BaseStream_StreamNotExist", resourceCulture);
            }
        }
        
        internal static string DeviceSettings_SessionStartResultNotUnpacking {
            get {
                return ResourceManager.GetString("DeviceSettings_SessionStartResultNotUnpacking", resourceCulture);
            }
        }
        
        internal static string DownloadGoes {
            get {
                return ResourceManager.GetString("DownloadGoes", resourceCulture);
            }
        }
        
        internal static string DownloadNotStarted {
            get {
                return ResourceManager.GetString("DownloadNotStarted", resourceCulture);
            }
        }
        
        internal static string DownloadTimeoutTimed {
            get {
                return ResourceManager.GetString("DownloadTimeoutTimed", resourceCulture);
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
    }
}
