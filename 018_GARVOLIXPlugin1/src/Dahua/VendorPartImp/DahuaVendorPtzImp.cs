/*
 * Dahua implementation of the base PTZ service, with Dahua authorization, settings, PTZ interfaces
 * and int as its type arguments.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin1.Dahua.Ptz;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;
using GARVOLIX.Plugin1.Dahua.Settings;

namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Управление PTZ - реализация для Dahua
    /// </summary>
    internal class DahuaVendorPtzImp : BaseVendorPtzImp<IDahuaDeviceAutorization, IDahuaDeviceSettings, IDahuaDevicePtz, int>,
        IDahuaVendorPtzImp
    {
        /// <summary>
        /// Passes all three dependencies unchanged to the base class, in the same order the generic
        /// arguments list them.
        /// </summary>
        public DahuaVendorPtzImp(IDahuaDeviceAutorization deviceAutorization, IDahuaDeviceSettings deviceSettings, IDahuaDevicePtz devicePtz)
            : base(deviceAutorization, deviceSettings, devicePtz)
        {
        }
    }
}
