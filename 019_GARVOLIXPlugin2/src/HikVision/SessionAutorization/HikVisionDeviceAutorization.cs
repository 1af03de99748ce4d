/*
 * Supplies the HikVision vendor id and the credential check to the shared device authorization
 * base, and hands it the HikVision session holder given to the constructor.
 */
using System;

using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin2.HikVision.SessionAutorization
{
    internal sealed class HikVisionDeviceAutorization : BaseDeviceAutorization<IHikVisionSessionHolder, IHikVisionSessionAutorization, HikSessionId>,
        IHikVisionDeviceAutorization
    {
        #region Constructors and destructor

        public HikVisionDeviceAutorization(IHikVisionSessionHolder autorizationHolder)
            : base(autorizationHolder)
        {
        }

        #endregion

        #region BaseDeviceAutorization Members

        protected override int VendorId
        {
            get { return (int)Vendor.HikVision; }
        }

        protected override bool CanConnectingWithAutorization(DeviceInfo deviceInfo)
        {
            // A device qualifies for an authenticated connection only when both login and password
            // are non-empty; AutorizationInfo itself must not be null.
            return !String.IsNullOrEmpty(deviceInfo.AutorizationInfo.Login) && !String.IsNullOrEmpty(deviceInfo.AutorizationInfo.Password);
        }

        #endregion
    }
}
