/*
 * Dahua implementation of the base settings service, with the Dahua authorization, settings and
 * alarm interfaces and int as its type arguments.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin1.Dahua.Interfaces;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;
using GARVOLIX.Plugin1.Dahua.Settings;

namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Управление настройками устройств - реализация для Dahua
    /// </summary>
    internal class DahuaVendorSettingsImp :BaseVendorSettingsImp<IDahuaDeviceAutorization, IDahuaDeviceSettings, IDahuaDeviceAlarm, int>,
        IDahuaVendorSettingsImp
    {
        /// <summary>
        /// Passes the three dependencies on to the base class; the alarm dependency is the
        /// singleton bound in IoCPlugin, shared with the alarm and connection implementations.
        /// </summary>
        public DahuaVendorSettingsImp(IDahuaDeviceAutorization deviceAutorization, IDahuaDeviceSettings deviceSettings, IDahuaDeviceAlarm deviceAlarm)
            : base(deviceAutorization, deviceSettings, deviceAlarm)
        {
        }
    }
}
