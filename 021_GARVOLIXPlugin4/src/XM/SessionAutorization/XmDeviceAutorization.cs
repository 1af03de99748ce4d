/*
 * Authorizes XM devices through the base class using an XmSessionHolder passed to the base
 * constructor. It reports vendor id 4 and allows connecting with authorization only when a login
 * is set.
 */
using System;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.Plugin4.XM.SessionAutorization
{
    internal sealed class XmDeviceAutorization : 
        BaseDeviceAutorization<IXmSessionHolder, IXmSessionAutorization, Int32>, 
        IXmDeviceAutorization
    {
        public XmDeviceAutorization(IXmSessionHolder autorizationHolder) : base(autorizationHolder)
        {
            
        }
        #region Overrides of BaseDeviceAutorization<IXmDeviceHolder,IXmSessionAutorization,Int32>

        protected override Int32 VendorId {
            get { return 4; }
        }

        /// <summary>
        /// A null or empty login rules out authorized connection; the password is not checked.
        /// </summary>
        protected override Boolean CanConnectingWithAutorization(DeviceInfo deviceInfo)
        {
		    // ReSharper disable once ConvertMethodToExpressionBody
            return !String.IsNullOrEmpty(deviceInfo.AutorizationInfo.Login);
        }

        #endregion
    }
}
