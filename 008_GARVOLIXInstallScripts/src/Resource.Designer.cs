namespace GARVOLIX.InstallScripts {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.InstallScripts.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на Ошибка при подключении к базе данных, проверьте строку подключения..
        /// </summary>
        public static string ConnectionError {
            get {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка подключения к базе данных завершена.
        /// </summary>
        public static string ConnectionTestEnd {
            get {
                return ResourceManager.GetString("ConnectionTestEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  Ошибка подключения к базе данных.
        /// </summary>
        public static string ConnectionTestError {
            get {
                return ResourceManager.GetString("ConnectionTestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка подключения к базе данных..
        /// </summary>
        public static string ConnectionTestStart {
            get {
                return ResourceManager.GetString("ConnectionTestStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CurrentVersion = {0}.
        /// </summary>
        public static string CurrentVersion {
            get {
                return ResourceManager.GetString("CurrentVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущая версия БД.
        /// </summary>
        public static string CurrentVersionDB {
            get {
                return ResourceManager.GetString("CurrentVersionDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка получения текущей версии бд.
        /// </summary>
        public static string CurrentVersionError {
            get {
                return ResourceManager.GetString("CurrentVersionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выход.
        /// </summary>
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к образцу БД: {0}.
        /// </summary>
        public static string FirebirdDbCreator_DatabasePath {
            get {
                return ResourceManager.GetString("FirebirdDbCreator_DatabasePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнение функции InstallingFileScripts окончено.
        /// </summary>
        public static string InstallingFileScriptsEnd {
            get {
                return ResourceManager.GetString("InstallingFileScriptsEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнение функции InstallingFileScripts начато.
        /// </summary>
        public static string InstallingFileScriptsStart {
            get {
                return ResourceManager.GetString("InstallingFileScriptsStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Во время обновления базы возникли проблемы. Из-за большого объема обновлений может понадобиться временно прекратить ведение истории электронного журнала.
        ///После выполнения обновления не следует изменять настройки получения событий ни в  «GARVOLIX. Видеонаблюдение» ни в «GARVOLIX. Электронный журнал».
        ///Ошибка: {0}.
        /// </summary>
        public static string InstallingScriptError {
            get {
                return ResourceManager.GetString("InstallingScriptError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнение функции InstallingVersion окончено.
        /// </summary>
        public static string InstallingVersionEnd {
            get {
                return ResourceManager.GetString("InstallingVersionEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление успешно выполнено.
        ///Текущая версия 2.0.0.
        ///Лог обновлений доступен по адресу: {0}.
        /// </summary>
        public static string InstallingVersionEndWithLog {
            get {
                return ResourceManager.GetString("InstallingVersionEndWithLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  Установлена последняя версия.
        /// </summary>
        public static string InstallingVersionIsLatest {
            get {
                return ResourceManager.GetString("InstallingVersionIsLatest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнение функции InstallingVersion начато.
        /// </summary>
        public static string InstallingVersionStart {
            get {
                return ResourceManager.GetString("InstallingVersionStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Готово!.
        /// </summary>
        public static string ProccessFinish {
            get {
                return ResourceManager.GetString("ProccessFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление до версии {0}. Доступно обновление до версии {1}..
        /// </summary>
        public static string ProccessHeader {
            get {
                return ResourceManager.GetString("ProccessHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Идет определение текущей версии БД и доступных обновлений,
        ///пожалуйста, подождите..
        /// </summary>
        public static string ProccessHeaderStart {
            get {
                return ResourceManager.GetString("ProccessHeaderStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Идет процесс обновления, пожалуйста, подождите.
        /// </summary>
        public static string ProccessMessage {
            get {
                return ResourceManager.GetString("ProccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнение скрипта: {0}.
        ///.
        /// </summary>
        public static string RunScript {
            get {
                return ResourceManager.GetString("RunScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установка версии БД выполнена.
        /// </summary>
        public static string SetCurrentVersionDBEnd {
            get {
                return ResourceManager.GetString("SetCurrentVersionDBEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установка версии БД старт {0}.
        /// </summary>
        public static string SetCurrentVersionDBStart {
            get {
                return ResourceManager.GetString("SetCurrentVersionDBStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окончание сохранения названия скрипта {0}.
        /// </summary>
        public static string StoreScriptEnd {
            get {
                return ResourceManager.GetString("StoreScriptEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начало сохранения названия скрипта {0}.
        /// </summary>
        public static string StoreScriptStart {
            get {
                return ResourceManager.GetString("StoreScriptStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление GARVOLIX Video Management System.
        /// </summary>
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окончание транзакции.
        /// </summary>
        public static string TransactionEnd {
            get {
                return ResourceManager.GetString("TransactionEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окончание отката транзакции.
        /// </summary>
        public static string TransactionRollbackEnd {
            get {
                return ResourceManager.GetString("TransactionRollbackEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начало отката транзакции.
        /// </summary>
        public static string TransactionRollbackStart {
            get {
                return ResourceManager.GetString("TransactionRollbackStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начало транзакции.
        /// </summary>
        public static string TransactionStart {
            get {
                return ResourceManager.GetString("TransactionStart", resourceCulture);
            }
        }
    }
}
