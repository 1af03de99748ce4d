namespace GARVOLIX.MarshalObjects.NodePerimeter {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class NodePerimeterResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal NodePerimeterResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.MarshalObjects.NodePerimeter.NodePerimeterResources", typeof(NodePerimeterResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Looks up a localized string similar to IP address extensions: IP address of the computer network not found.
        /// </summary>
        public static string IPAddressExtensions_IPAddressComputerNetworkNotFound {
            get {
                return ResourceManager.GetString("IPAddressExtensions_IPAddressComputerNetworkNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP address extensions: IP found {0}.
        /// </summary>
        public static string IPAddressExtensions_IPFound {
            get {
                return ResourceManager.GetString("IPAddressExtensions_IPFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node system perimeter: empty Guid of the channel.
        /// </summary>
        public static string NodeSystemPerimeter_EmptyGuidChannel {
            get {
                return ResourceManager.GetString("NodeSystemPerimeter_EmptyGuidChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node system perimeter: empty id of the device.
        /// </summary>
        public static string NodeSystemPerimeter_EmptyIdDevice {
            get {
                return ResourceManager.GetString("NodeSystemPerimeter_EmptyIdDevice", resourceCulture);
            }
        }
    }
}
