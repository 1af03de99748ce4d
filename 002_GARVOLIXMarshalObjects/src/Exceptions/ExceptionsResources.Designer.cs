namespace GARVOLIX.MarshalObjects.Exceptions {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ExceptionsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionsResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.MarshalObjects.Exceptions.ExceptionsResources", typeof(ExceptionsResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на Deserialization problem: &apos;&apos;{0}&apos;&apos; was received when &apos;&apos;{1}&apos;&apos; was expected.; message version &apos;&apos;{2}&apos;&apos;.
        /// </summary>
        public static string DveComplexMessage {
            get {
                return ResourceManager.GetString("DveComplexMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Deserialization problem: &apos;&apos;{0}&apos;&apos; was received when &apos;&apos;{1}&apos;&apos; was expected.
        /// </summary>
        public static string DveComplexMessageVersionNotSet {
            get {
                return ResourceManager.GetString("DveComplexMessageVersionNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deserialization problem: &apos;&apos;{0}&apos;&apos; was received when &apos;&apos;{1}&apos;&apos; was expected; message version &apos;&apos;{2}&apos;&apos;.
        /// </summary>
        public static string DveSimpleMessage {
            get {
                return ResourceManager.GetString("DveSimpleMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deserialization problem: &apos;&apos;{0}&apos;&apos; was received when &apos;&apos;{1}&apos;&apos; was expected.
        /// </summary>
        public static string DveSimpleMessageVersionNotSet {
            get {
                return ResourceManager.GetString("DveSimpleMessageVersionNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You try to create a Holder %nbsp%that can contains only one element..
        /// </summary>
        public static string HolderCannotAddElement {
            get {
                return ResourceManager.GetString("HolderCannotAddElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You may not replace value of Holder. You can clear a Holder and then set a new value..
        /// </summary>
        public static string HolderCannotReplaceValue {
            get {
                return ResourceManager.GetString("HolderCannotReplaceValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} %nbsp%(key)%nbsp%cannot be found in this holder..
        /// </summary>
        public static string HolderKeyNotFoundMessage {
            get {
                return ResourceManager.GetString("HolderKeyNotFoundMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} %nbsp%%nbsp%%nbsp%: %nbsp%%nbsp%%nbsp%{1}.
        /// </summary>
        public static string PeCommonOperationType {
            get {
                return ResourceManager.GetString("PeCommonOperationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {4}
        ///{0} %nbsp%%nbsp%%nbsp%: %nbsp%%nbsp%%nbsp%{1}
        ///{2} %nbsp%: %nbsp%%nbsp%%nbsp%{3}.
        /// </summary>
        public static string PeNoPermissions {
            get {
                return ResourceManager.GetString("PeNoPermissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {2}
        ///{0} %nbsp%%nbsp%%nbsp%: %nbsp%%nbsp%%nbsp%{1}.
        /// </summary>
        public static string PeNoPermissionsNoDescription {
            get {
                return ResourceManager.GetString("PeNoPermissionsNoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект.
        /// </summary>
        public static string PeObject {
            get {
                return ResourceManager.GetString("PeObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция.
        /// </summary>
        public static string PeOperationType {
            get {
                return ResourceManager.GetString("PeOperationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь.
        /// </summary>
        public static string PeUser {
            get {
                return ResourceManager.GetString("PeUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект не существует или удален.
        /// </summary>
        public static string PioeObjectOperationNotExists {
            get {
                return ResourceManager.GetString("PioeObjectOperationNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция не существует.
        /// </summary>
        public static string PioeOperationNotExists {
            get {
                return ResourceManager.GetString("PioeOperationNotExists", resourceCulture);
            }
        }
    }
}
