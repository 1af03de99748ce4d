namespace GARVOLIX.TaskServer.BusinessLogic.Settings {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан средствами StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DeviceSettingsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DeviceSettingsResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.TaskServer.BusinessLogic.Settings.DeviceSettingsResources", typeof(DeviceSettingsResources).Assembly);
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
        ///   Ищет локализованную строку, похожую на DVR Device.
        /// </summary>
        internal static string ConverterHelper_DvrDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_DvrDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на DVS Device.
        /// </summary>
        internal static string ConverterHelper_DvsDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_DvsDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на HDVR Device.
        /// </summary>
        internal static string ConverterHelper_HdvrDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_HdvrDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на IPC Device.
        /// </summary>
        internal static string ConverterHelper_IpcDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_IpcDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на NVD Device.
        /// </summary>
        internal static string ConverterHelper_NvdDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_NvdDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на NVR Device.
        /// </summary>
        internal static string ConverterHelper_NvrDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_NvrDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на NVS Device.
        /// </summary>
        internal static string ConverterHelper_NvsDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_NvsDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Other Devices.
        /// </summary>
        internal static string ConverterHelper_OtherDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_OtherDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на PC NVR Device.
        /// </summary>
        internal static string ConverterHelper_PcNvrDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_PcNvrDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на SVR Device.
        /// </summary>
        internal static string ConverterHelper_SvrDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_SvrDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown Device.
        /// </summary>
        internal static string ConverterHelper_UnknownDeviceType {
            get {
                return ResourceManager.GetString("ConverterHelper_UnknownDeviceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Alarm Input.
        /// </summary>
        internal static string DeviceSettings_AlarmInputNumFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_AlarmInputNumFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Alarm Output.
        /// </summary>
        internal static string DeviceSettings_AlarmOutputNumFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_AlarmOutputNumFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Auto Delete Old Files (days).
        /// </summary>
        internal static string DeviceSettings_AutoDeleteFilesTime {
            get {
                return ResourceManager.GetString("DeviceSettings_AutoDeleteFilesTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Auto Reboot Day.
        /// </summary>
        internal static string DeviceSettings_AutoRebootDay {
            get {
                return ResourceManager.GetString("DeviceSettings_AutoRebootDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Auto Reboot Time.
        /// </summary>
        internal static string DeviceSettings_AutoRebootTime {
            get {
                return ResourceManager.GetString("DeviceSettings_AutoRebootTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Device Model.
        /// </summary>
        internal static string DeviceSettings_DeviceModelFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_DeviceModelFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Device Name.
        /// </summary>
        internal static string DeviceSettings_DeviceNameFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_DeviceNameFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Device Type.
        /// </summary>
        internal static string DeviceSettings_DeviceTypeFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_DeviceTypeFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на DHCP.
        /// </summary>
        internal static string DeviceSettings_DhcpFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_DhcpFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Firmware.
        /// </summary>
        internal static string DeviceSettings_FirmwareVersionFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_FirmwareVersionFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Default Gateway.
        /// </summary>
        internal static string DeviceSettings_GatewayFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_GatewayFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на HTTP port.
        /// </summary>
        internal static string DeviceSettings_HttpPortFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_HttpPortFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на IP Address.
        /// </summary>
        internal static string DeviceSettings_IpAddressFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_IpAddressFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на IPv4.
        /// </summary>
        internal static string DeviceSettings_IPv4Value {
            get {
                return ResourceManager.GetString("DeviceSettings_IPv4Value", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на IP Ver.
        /// </summary>
        internal static string DeviceSettings_IpVersionFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_IpVersionFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Max Connections.
        /// </summary>
        internal static string DeviceSettings_MaxConnectionsFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_MaxConnectionsFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Primary DNS.
        /// </summary>
        internal static string DeviceSettings_PrimaryDnsFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_PrimaryDnsFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на RTSP port.
        /// </summary>
        internal static string DeviceSettings_RtspPortFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_RtspPortFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Secondary DNS.
        /// </summary>
        internal static string DeviceSettings_SecondaryDnsFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_SecondaryDnsFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Serial Number.
        /// </summary>
        internal static string DeviceSettings_SerialNumberFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_SerialNumberFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Subnet Mask.
        /// </summary>
        internal static string DeviceSettings_SubnetMaskFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_SubnetMaskFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на TCP Port.
        /// </summary>
        internal static string DeviceSettings_TcpPortFieldName {
            get {
                return ResourceManager.GetString("DeviceSettings_TcpPortFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Web Interface Address.
        /// </summary>
        internal static string DeviceSettingsResources_DeviceSettings_WebInterfaceAddressFieldName {
            get {
                return ResourceManager.GetString("DeviceSettingsResources.DeviceSettings_WebInterfaceAddressFieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Max Length is {0}.
        /// </summary>
        internal static string MarshalDeviceSettingLimitedLengthString_MaxStringLengthExceededMessage {
            get {
                return ResourceManager.GetString("MarshalDeviceSettingLimitedLengthString_MaxStringLengthExceededMessage", resourceCulture);
            }
        }
    }
}
