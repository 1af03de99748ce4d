namespace GARVOLIX.SdkEntities.DeviceOriented {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.SdkEntities.DeviceOriented.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Alarm input source message {0}.
        /// </summary>
        internal static string AlarmInputSourceMessage {
            get {
                return ResourceManager.GetString("AlarmInputSourceMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Alarm input source message stop {0}.
        /// </summary>
        internal static string AlarmInputSourceMessageStop {
            get {
                return ResourceManager.GetString("AlarmInputSourceMessageStop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Motion detection source message.
        /// </summary>
        internal static string MotionDetectionSourceMessage {
            get {
                return ResourceManager.GetString("MotionDetectionSourceMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Motion detection source message stop.
        /// </summary>
        internal static string MotionDetectionSourceMessageStop {
            get {
                return ResourceManager.GetString("MotionDetectionSourceMessageStop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Main stream title.
        /// </summary>
        internal static string MainStreamTitle {
            get {
                return ResourceManager.GetString("MainStreamTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Main stream short title.
        /// </summary>
        internal static string MainStreamShortTitle {
            get {
                return ResourceManager.GetString("MainStreamShortTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extra stream 1 title.
        /// </summary>
        internal static string ExtraStream1Title {
            get {
                return ResourceManager.GetString("ExtraStream1Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extra stream 1 short title.
        /// </summary>
        internal static string ExtraStream1ShortTitle {
            get {
                return ResourceManager.GetString("ExtraStream1ShortTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extra stream 2 title.
        /// </summary>
        internal static string ExtraStream2Title {
            get {
                return ResourceManager.GetString("ExtraStream2Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extra stream 2 short title.
        /// </summary>
        internal static string ExtraStream2ShortTitle {
            get {
                return ResourceManager.GetString("ExtraStream2ShortTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extra stream 3 title.
        /// </summary>
        internal static string ExtraStream3Title {
            get {
                return ResourceManager.GetString("ExtraStream3Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extra stream 3 short title.
        /// </summary>
        internal static string ExtraStream3ShortTitle {
            get {
                return ResourceManager.GetString("ExtraStream3ShortTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Jpg snapshot title.
        /// </summary>
        internal static string JpgSnapshotTitle {
            get {
                return ResourceManager.GetString("JpgSnapshotTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Jpg snapshot short title.
        /// </summary>
        internal static string JpgSnapshotShortTitle {
            get {
                return ResourceManager.GetString("JpgSnapshotShortTitle", resourceCulture);
            }
        }
    }
}
