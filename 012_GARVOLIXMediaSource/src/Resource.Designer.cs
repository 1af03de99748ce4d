namespace GARVOLIX.MediaSource {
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
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.MediaSource.Resource", typeof(Resource).Assembly);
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
        ///   Ищет локализованную строку, похожую на Завершение воспроизведения....
        /// </summary>
        internal static string ClosedState_CompletingPlayback {
            get {
                return ResourceManager.GetString("ClosedState_CompletingPlayback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет значок, похожий на error {System.Drawing.Icon}.
        /// </summary>
        internal static System.Drawing.Icon error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания плеера.
        /// </summary>
        internal static string ErrorCreatingPlayer {
            get {
                return ResourceManager.GetString("ErrorCreatingPlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кадр сохранен.
        /// </summary>
        internal static string PhotoTaken {
            get {
                return ResourceManager.GetString("PhotoTaken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Попытка пересоединения....
        /// </summary>
        internal static string ReconnectionState_TryingReconnect {
            get {
                return ResourceManager.GetString("ReconnectionState_TryingReconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Воспроизведение.
        /// </summary>
        internal static string Reproduction {
            get {
                return ResourceManager.GetString("Reproduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при создании RTSP аудио-видео источника: .
        /// </summary>
        internal static string RtspFileStreamStub_CanNotCreateSource {
            get {
                return ResourceManager.GetString("RtspFileStreamStub_CanNotCreateSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при подключении RTSP аудио-видео источника на трансляцию потока.
        /// </summary>
        internal static string RtspFileStreamStub_ErrorRequestingTranslationFile {
            get {
                return ResourceManager.GetString("RtspFileStreamStub_ErrorRequestingTranslationFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RTSP аудио-видео источник;.
        /// </summary>
        internal static string RtspFileStreamStub_TranslationFileAvailableBy {
            get {
                return ResourceManager.GetString("RtspFileStreamStub_TranslationFileAvailableBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Канал уже открыт.
        /// </summary>
        internal static string RtspStreamStub_BroadcastAlreadyStarted {
            get {
                return ResourceManager.GetString("RtspStreamStub_BroadcastAlreadyStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Канал закрыт: .
        /// </summary>
        internal static string RtspStreamStub_BroadcastingStopped {
            get {
                return ResourceManager.GetString("RtspStreamStub_BroadcastingStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос на трансляцию канала вернул пустой URL.
        /// </summary>
        internal static string RtspStreamStub_BroadcastRequestReturnedNull {
            get {
                return ResourceManager.GetString("RtspStreamStub_BroadcastRequestReturnedNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при создании RTSP источника: .
        /// </summary>
        internal static string RtspStreamStub_CanNotCreateSource {
            get {
                return ResourceManager.GetString("RtspStreamStub_CanNotCreateSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  RTSP источник;.
        /// </summary>
        internal static string RtspStreamStub_ChannelTranslationAvailableBy {
            get {
                return ResourceManager.GetString("RtspStreamStub_ChannelTranslationAvailableBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при подключении RTSP-источника на трансляцию потока.
        /// </summary>
        internal static string RtspStreamStub_ChannelTranslationRequest {
            get {
                return ResourceManager.GetString("RtspStreamStub_ChannelTranslationRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при подключении к физическому устройству.
        /// </summary>
        internal static string RtspStreamStub_ErrorRequestingTranslation {
            get {
                return ResourceManager.GetString("RtspStreamStub_ErrorRequestingTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос на трансляцию вернул пустой URL..
        /// </summary>
        internal static string RtspStreamStub_TranslationRequestReturnedNull {
            get {
                return ResourceManager.GetString("RtspStreamStub_TranslationRequestReturnedNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        internal static string SnapshootDirNotAvaliableDialog_Close {
            get {
                return ResourceManager.GetString("SnapshootDirNotAvaliableDialog_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка для сохранения снимков недоступна.
        /// </summary>
        internal static string SnapshootDirNotAvaliableDialog_FolderUnavailable {
            get {
                return ResourceManager.GetString("SnapshootDirNotAvaliableDialog_FolderUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ВНИМАНИЕ!.
        /// </summary>
        internal static string SnapshootDirNotAvaliableDialog_Warning {
            get {
                return ResourceManager.GetString("SnapshootDirNotAvaliableDialog_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось создать папку для снимков.
        /// </summary>
        internal static string SnapshotDirCreateError {
            get {
                return ResourceManager.GetString("SnapshotDirCreateError", resourceCulture);
            }
        }
    }
}
