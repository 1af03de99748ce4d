namespace Streaming {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Streaming.Resource", typeof(Resource).Assembly);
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
        ///   Looks up a localized string similar to Archive file translation request.
        /// </summary>
        internal static string ArchivFfileTranslationRequest {
            get {
                return ResourceManager.GetString("ArchivFfileTranslationRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Broadcasting of {0} stopped.
        /// </summary>
        internal static string BroadcastingStopped {
            get {
                return ResourceManager.GetString("BroadcastingStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Broadcast of {0} was launched but has completed.
        /// </summary>
        internal static string BroadcastLaunchedButCompleted {
            get {
                return ResourceManager.GetString("BroadcastLaunchedButCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Broadcast start error: {0}.
        /// </summary>
        internal static string BroadcastStartError {
            get {
                return ResourceManager.GetString("BroadcastStartError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: file not found: {0}.
        /// </summary>
        internal static string ErrorFileNotFound {
            get {
                return ResourceManager.GetString("ErrorFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File not found.
        /// </summary>
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request for stream translation by reference {0}.
        /// </summary>
        internal static string RequestStreamTranslationByReference {
            get {
                return ResourceManager.GetString("RequestStreamTranslationByReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scheduled broadcast stop for {0}.
        /// </summary>
        internal static string ScheduledBroadcastStop {
            get {
                return ResourceManager.GetString("ScheduledBroadcastStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scheduled stop canceled.
        /// </summary>
        internal static string ScheduledStopCanceled {
            get {
                return ResourceManager.GetString("ScheduledStopCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source argument must not be null.
        /// </summary>
        internal static string SourceArgumentNotBeNull {
            get {
                return ResourceManager.GetString("SourceArgumentNotBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source not supported: {0}.
        /// </summary>
        internal static string SourceNotSupported {
            get {
                return ResourceManager.GetString("SourceNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source not supported.
        /// </summary>
        internal static string SourceNotSupported2 {
            get {
                return ResourceManager.GetString("SourceNotSupported2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start broadcast of {0} on port {1}.
        /// </summary>
        internal static string StartBroadcastPort {
            get {
                return ResourceManager.GetString("StartBroadcastPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translation of {0} is already running at {1}.
        /// </summary>
        internal static string TranslationAlreadyRunning {
            get {
                return ResourceManager.GetString("TranslationAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translation of {0} started at {1}.
        /// </summary>
        internal static string TranslationStarted {
            get {
                return ResourceManager.GetString("TranslationStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown broadcast start error.
        /// </summary>
        internal static string UnknownBroadcastStartError {
            get {
                return ResourceManager.GetString("UnknownBroadcastStartError", resourceCulture);
            }
        }
    }
}
