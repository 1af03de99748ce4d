namespace GARVOLIX.Plugin5 {
    /// <summary>
    ///   A strongly typed resource class for looking up the plug-in's strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class PluginResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PluginResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.Plugin5.PluginResource", typeof(PluginResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string NoUserFoundWithLogin {
            get {
                return ResourceManager.GetString("NoUserFoundWithLogin", resourceCulture);
            }
        }
        
        internal static string SessionSettingError {
            get {
                return ResourceManager.GetString("SessionSettingError", resourceCulture);
            }
        }
        
        internal static string StreamOverRtspOnly {
            get {
                return ResourceManager.GetString("StreamOverRtspOnly", resourceCulture);
            }
        }
    }
}
