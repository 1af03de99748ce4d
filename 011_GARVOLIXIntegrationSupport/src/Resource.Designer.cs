namespace GARVOLIX.IntegrationSupport {
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // класс посредством такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.IntegrationSupport.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to Ошибка авторизации: не по терминалам, не по пользователям (клиентам)..
        /// </summary>
        internal static string AutorizationHelper_NotFindUser {
            get {
                return ResourceManager.GetString("AutorizationHelper_NotFindUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string for a missing event error.
        /// </summary>
        internal static string EventNotFoundedError {
            get {
                return ResourceManager.GetString("EventNotFoundedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exported file &quot;{0}&quot; was removed from storage..
        /// </summary>
        internal static string ExportedFileHolder_FileRemovedFromStorage {
            get {
                return ResourceManager.GetString("ExportedFileHolder_FileRemovedFromStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exported file &quot;{0}&quot; was added to vault..
        /// </summary>
        internal static string ExportedFileHolder_FileWasAddedToVault {
            get {
                return ResourceManager.GetString("ExportedFileHolder_FileWasAddedToVault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error! No available exported file.
        /// </summary>
        internal static string NoExportedFiles {
            get {
                return ResourceManager.GetString("NoExportedFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to При записи в БД не найден файл с сегментом записи с ид={0}.
        /// </summary>
        internal static string RecordFileNotAccessibleError {
            get {
                return ResourceManager.GetString("RecordFileNotAccessibleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось прочитать файлы с сегментами записи с хранения для заданных дат и времени записи..
        /// </summary>
        internal static string RecordFilesNotFoundedError {
            get {
                return ResourceManager.GetString("RecordFilesNotFoundedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка авторизации: не по терминалам, не по пользователям (клиентам)..
        /// </summary>
        internal static string SessionClient_NotFindUser {
            get {
                return ResourceManager.GetString("SessionClient_NotFindUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удается установить сессию..
        /// </summary>
        internal static string SessionClient_NotHasSession {
            get {
                return ResourceManager.GetString("SessionClient_NotHasSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web method error. Method name: {0}. Message: {1}. Session: {2}. Params: {3}..
        /// </summary>
        internal static string WebMethodError {
            get {
                return ResourceManager.GetString("WebMethodError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web method &quot;{0}&quot; executed in {1} ms..
        /// </summary>
        internal static string WebMethodExecuteTime {
            get {
                return ResourceManager.GetString("WebMethodExecuteTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WriteLogSessionMessage error, missing channelGuid.
        /// </summary>
        internal static string WriteLogSessionMessageError {
            get {
                return ResourceManager.GetString("WriteLogSessionMessageError", resourceCulture);
            }
        }
    }
}
