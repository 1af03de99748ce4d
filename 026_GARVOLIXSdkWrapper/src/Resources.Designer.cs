namespace GARVOLIX.SdkWrapper {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.SdkWrapper.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Dh client: account already signed account.
        /// </summary>
        internal static string DhClient_AccountAlreadySignedAccount {
            get {
                return ResourceManager.GetString("DhClient_AccountAlreadySignedAccount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: account black list.
        /// </summary>
        internal static string DhClient_AccountBlackList {
            get {
                return ResourceManager.GetString("DhClient_AccountBlackList", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: connection failed.
        /// </summary>
        internal static string DhClient_ConnectionFailed {
            get {
                return ResourceManager.GetString("DhClient_ConnectionFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: could not apply video settings.
        /// </summary>
        internal static string DhClient_CouldNotApplyVideoSettings {
            get {
                return ResourceManager.GetString("DhClient_CouldNotApplyVideoSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: error code not described.
        /// </summary>
        internal static string DhClient_ErrorCodeNotDescribed {
            get {
                return ResourceManager.GetString("DhClient_ErrorCodeNotDescribed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: error occurred while verifying received data.
        /// </summary>
        internal static string DhClient_ErrorOccurredWhileVerifyingReceivedData {
            get {
                return ResourceManager.GetString("DhClient_ErrorOccurredWhileVerifyingReceivedData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: error setting frame rate renderer.
        /// </summary>
        internal static string DhClient_ErrorSettingFrameRateRenderer {
            get {
                return ResourceManager.GetString("DhClient_ErrorSettingFrameRateRenderer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: failed get channel name.
        /// </summary>
        internal static string DhClient_FailedGetChannelName {
            get {
                return ResourceManager.GetString("DhClient_FailedGetChannelName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: incorrect parameter SDK function.
        /// </summary>
        internal static string DhClient_IncorrectParameterSDKFunction {
            get {
                return ResourceManager.GetString("DhClient_IncorrectParameterSDKFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: insufficient resources.
        /// </summary>
        internal static string DhClient_InsufficientResources {
            get {
                return ResourceManager.GetString("DhClient_InsufficientResources", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: invalid parameter function.
        /// </summary>
        internal static string DhClient_InvalidParameterFunction {
            get {
                return ResourceManager.GetString("DhClient_InvalidParameterFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: maximum number connections exceeded.
        /// </summary>
        internal static string DhClient_MaximumNumberConnectionsExceeded {
            get {
                return ResourceManager.GetString("DhClient_MaximumNumberConnectionsExceeded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: receiving device related config failed.
        /// </summary>
        internal static string DhClient_ReceivingDeviceRelatedConfigFailed {
            get {
                return ResourceManager.GetString("DhClient_ReceivingDeviceRelatedConfigFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: receiving network config failed.
        /// </summary>
        internal static string DhClient_ReceivingNetworkConfigFailed {
            get {
                return ResourceManager.GetString("DhClient_ReceivingNetworkConfigFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: rendering error.
        /// </summary>
        internal static string DhClient_RenderingError {
            get {
                return ResourceManager.GetString("DhClient_RenderingError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: response timeout.
        /// </summary>
        internal static string DhClient_ResponseTimeout {
            get {
                return ResourceManager.GetString("DhClient_ResponseTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: set device related config failed.
        /// </summary>
        internal static string DhClient_SetDeviceRelatedConfigFailed {
            get {
                return ResourceManager.GetString("DhClient_SetDeviceRelatedConfigFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: user authority exceeds group authority range.
        /// </summary>
        internal static string DhClient_UserAuthorityExceedsGroupAuthorityRange {
            get {
                return ResourceManager.GetString("DhClient_UserAuthorityExceedsGroupAuthorityRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dh client: сhange network config failed.
        /// </summary>
        internal static string DhClient_СhangeNetworkConfigFailed {
            get {
                return ResourceManager.GetString("DhClient_СhangeNetworkConfigFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hik client: already registered user with name.
        /// </summary>
        internal static string HikClient_AlreadyRegisteredUserWithName {
            get {
                return ResourceManager.GetString("HikClient_AlreadyRegisteredUserWithName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hik client: could not connect device.
        /// </summary>
        internal static string HikClient_CouldNotConnectDevice {
            get {
                return ResourceManager.GetString("HikClient_CouldNotConnectDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hik client: invalid channel number there channel.
        /// </summary>
        internal static string HikClient_InvalidChannelNumberThereChannel {
            get {
                return ResourceManager.GetString("HikClient_InvalidChannelNumberThereChannel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hik client: invalid Hik API call sequence.
        /// </summary>
        internal static string HikClient_InvalidHikAPICallSequence {
            get {
                return ResourceManager.GetString("HikClient_InvalidHikAPICallSequence", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hik client: network error data.
        /// </summary>
        internal static string HikClient_Network_ErrorData {
            get {
                return ResourceManager.GetString("HikClient_Network_ErrorData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hik client: username password entered incorrect.
        /// </summary>
        internal static string HikClient_UsernamePasswordEnteredIncorrect {
            get {
                return ResourceManager.GetString("HikClient_UsernamePasswordEnteredIncorrect", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to windows-1251.
        /// </summary>
        internal static string NetDvrDeviceCfgV40_DeviceNameEncoding {
            get {
                return ResourceManager.GetString("NetDvrDeviceCfgV40_DeviceNameEncoding", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  has not yet been documented.
        /// </summary>
        internal static string NotYetBeenDocumented {
            get {
                return ResourceManager.GetString("NotYetBeenDocumented", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: account blocked.
        /// </summary>
        internal static string SunellClient_AccountBlocked {
            get {
                return ResourceManager.GetString("SunellClient_AccountBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: an error occurred while retrieving data.
        /// </summary>
        internal static string SunellClient_AnErrorOccurredWhileRetrievingData {
            get {
                return ResourceManager.GetString("SunellClient_AnErrorOccurredWhileRetrievingData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: device was not configured.
        /// </summary>
        internal static string SunellClient_DeviceWasNotConfigured {
            get {
                return ResourceManager.GetString("SunellClient_DeviceWasNotConfigured", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: exceeding data latency.
        /// </summary>
        internal static string SunellClient_ExceedingDataLatency {
            get {
                return ResourceManager.GetString("SunellClient_ExceedingDataLatency", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: insufficient device capabilities.
        /// </summary>
        internal static string SunellClient_InsufficientDeviceCapabilities {
            get {
                return ResourceManager.GetString("SunellClient_InsufficientDeviceCapabilities", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  is not yet documented.
        /// </summary>
        internal static string SunellClient_NotYetDocumented {
            get {
                return ResourceManager.GetString("SunellClient_NotYetDocumented", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: this exception code .
        /// </summary>
        internal static string SunellClient_ThisExceptionCode {
            get {
                return ResourceManager.GetString("SunellClient_ThisExceptionCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: wrong password.
        /// </summary>
        internal static string SunellClient_WrongPassword {
            get {
                return ResourceManager.GetString("SunellClient_WrongPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sunell client: user name does not exist.
        /// </summary>
        internal static string SunellClient_userNameDoesNotExist {
            get {
                return ResourceManager.GetString("SunellClient_userNameDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device does not support feature.
        /// </summary>
        internal static string TheDeviceDoesNotSupportFeature {
            get {
                return ResourceManager.GetString("TheDeviceDoesNotSupportFeature", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This exception code .
        /// </summary>
        internal static string ThisExceptionCode {
            get {
                return ResourceManager.GetString("ThisExceptionCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: authentication timeout exceeded.
        /// </summary>
        internal static string XmClient_AuthenticationTimeoutExceeded {
            get {
                return ResourceManager.GetString("XmClient_AuthenticationTimeoutExceeded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: decoding error.
        /// </summary>
        internal static string XmClient_DecodingError {
            get {
                return ResourceManager.GetString("XmClient_DecodingError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: incorrect password.
        /// </summary>
        internal static string XmClient_IncorrectPassword {
            get {
                return ResourceManager.GetString("XmClient_IncorrectPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: invalid request SDK.
        /// </summary>
        internal static string XmClient_InvalidRequestSDK {
            get {
                return ResourceManager.GetString("XmClient_InvalidRequestSDK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: invalid SDK parameter.
        /// </summary>
        internal static string XmClient_InvalidSDKParameter {
            get {
                return ResourceManager.GetString("XmClient_InvalidSDKParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: network error SDK.
        /// </summary>
        internal static string XmClient_NetworkErrorSDK {
            get {
                return ResourceManager.GetString("XmClient_NetworkErrorSDK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: SDK memory error.
        /// </summary>
        internal static string XmClient_SDKMemoryError {
            get {
                return ResourceManager.GetString("XmClient_SDKMemoryError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: SDK not initialized.
        /// </summary>
        internal static string XmClient_SDKNotInitialized {
            get {
                return ResourceManager.GetString("XmClient_SDKNotInitialized", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: SDK request timed out.
        /// </summary>
        internal static string XmClient_SDKRequestTimedOut {
            get {
                return ResourceManager.GetString("XmClient_SDKRequestTimedOut", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: uninstall SDK errors.
        /// </summary>
        internal static string XmClient_UninstallSDKErrors {
            get {
                return ResourceManager.GetString("XmClient_UninstallSDKErrors", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: unknown SDK error.
        /// </summary>
        internal static string XmClient_UnknownSDKError {
            get {
                return ResourceManager.GetString("XmClient_UnknownSDKError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: user blocked.
        /// </summary>
        internal static string XmClient_UserBlocked {
            get {
                return ResourceManager.GetString("XmClient_UserBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: user does not exist.
        /// </summary>
        internal static string XmClient_UserDoesNotExist {
            get {
                return ResourceManager.GetString("XmClient_UserDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: validation parameter error.
        /// </summary>
        internal static string XmClient_ValidationParameterError {
            get {
                return ResourceManager.GetString("XmClient_ValidationParameterError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xm client: version mismatch.
        /// </summary>
        internal static string XmClient_VersionMismatch {
            get {
                return ResourceManager.GetString("XmClient_VersionMismatch", resourceCulture);
            }
        }
    }
}
