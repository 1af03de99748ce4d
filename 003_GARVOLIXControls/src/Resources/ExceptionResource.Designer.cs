namespace GARVOLIX.Controls.Resources {
    /// <summary>
    ///   Класс ресурса со строгими типами для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такой утилиты, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ExceptionResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionResource() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.Controls.Resources.ExceptionResource", typeof(ExceptionResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгими типами.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Непредвиденная ошибка: 
        ///{0}.
        /// </summary>
        public static string DialogControlBase_Error {
            get {
                return ResourceManager.GetString("DialogControlBase_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Во время экспорта произошла ошибка, файл не сохранен. .
        /// </summary>
        public static string ErrorExport {
            get {
                return ResourceManager.GetString("ErrorExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при обновлении дерева каналов.
        /// </summary>
        public static string ErrorLoadingTree {
            get {
                return ResourceManager.GetString("ErrorLoadingTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при загрузке данных из серверной БД.
        /// </summary>
        public static string ErrorSql {
            get {
                return ResourceManager.GetString("ErrorSql", resourceCulture);
            }
        }
        public static string ErrorWindow_btnInner {
            get {
                return ResourceManager.GetString("ErrorWindow_btnInner", resourceCulture);
            }
        }
        public static string ErrorWindow_btnOuter {
            get {
                return ResourceManager.GetString("ErrorWindow_btnOuter", resourceCulture);
            }
        }
        public static string ErrorWindow_Continue {
            get {
                return ResourceManager.GetString("ErrorWindow_Continue", resourceCulture);
            }
        }
        public static string ErrorWindow_CopyStackTrace {
            get {
                return ResourceManager.GetString("ErrorWindow_CopyStackTrace", resourceCulture);
            }
        }
        public static string ErrorWindow_ErrorInfo {
            get {
                return ResourceManager.GetString("ErrorWindow_ErrorInfo", resourceCulture);
            }
        }
        public static string ErrorWindow_ErrorInfoHide {
            get {
                return ResourceManager.GetString("ErrorWindow_ErrorInfoHide", resourceCulture);
            }
        }
        public static string ErrorWindow_ErrorMainMessage {
            get {
                return ResourceManager.GetString("ErrorWindow_ErrorMainMessage", resourceCulture);
            }
        }
        public static string ErrorWindow_Exit {
            get {
                return ResourceManager.GetString("ErrorWindow_Exit", resourceCulture);
            }
        }
        public static string ErrorWindow_Header {
            get {
                return ResourceManager.GetString("ErrorWindow_Header", resourceCulture);
            }
        }
        public static string FolderBrowserDialogHelper_Attention {
            get {
                return ResourceManager.GetString("FolderBrowserDialogHelper_Attention", resourceCulture);
            }
        }
        public static string FolderBrowserDialogHelper_SelectFolder {
            get {
                return ResourceManager.GetString("FolderBrowserDialogHelper_SelectFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Во время работы программы произошла ошибка:
        /// .
        /// </summary>
        public static string UnknownExceptionOccured {
            get {
                return ResourceManager.GetString("UnknownExceptionOccured", resourceCulture);
            }
        }
    }
}
