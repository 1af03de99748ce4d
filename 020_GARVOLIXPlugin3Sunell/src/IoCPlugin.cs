/*
 * Registers the Sunell implementation of each plugin interface in the Ninject kernel provided by
 * the base class, through its RegisterInternal hook.
 */
using GARVOLIX.Plugin3.Sunell;
using GARVOLIX.Plugin3.Sunell.Alarm;
using GARVOLIX.Plugin3.Sunell.DeviceRecords;
using GARVOLIX.Plugin3.Sunell.Interfaces;
using GARVOLIX.Plugin3.Sunell.Ptz;
using GARVOLIX.Plugin3.Sunell.Search;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.Plugin3.Sunell.Settings;
using GARVOLIX.Plugin3.Sunell.Streams;
using GARVOLIX.Plugin3.Sunell.VendorPartImp;
using GARVOLIX.PluginCore;
using Ninject;

namespace GARVOLIX.Plugin3
{
    /// <summary>
    /// Builds the container that resolves every part of this plugin.
    /// </summary>
    public class IoCPlugin : IoCPluginCore
    {
        protected override void RegisterInternal()
        {
            // _container comes from IoCPluginCore; this method runs as part of the base class's
            // registration.
            RegisterSunell(_container);
        }

        /// <summary>
        /// Singleton scope marks shared state: the vendor entry point, alarm registrations and the
        /// alarm center, sessions, the settings cache and the stream holder. SunellStream stays
        /// transient because each instance owns one open camera.
        /// </summary>
        private void RegisterSunell(IKernel container)
        {
            // Each interface has exactly one binding; a second Bind of the same interface would
            // make resolving it ambiguous in Ninject.
            container.Bind<IBaseVendorImp>().To<SunellVendorImp>().InSingletonScope();

            // A binding without a scope is transient in Ninject: every resolution builds a new
            // object, while a singleton is shared by every object that depends on it.
            container.Bind<ISunellVendorAlarmImp>().To<SunellVendorAlarmImp>();
            container.Bind<ISunellVendorSearchDeviceImp>().To<SunellVendorSearchDeviceImp>();
            container.Bind<ISunellVendorConnectionImp>().To<SunellVendorConnectionImp>();
            container.Bind<ISunellVendorSettingsImp>().To<SunellVendorSettingsImp>();
            container.Bind<ISunellVendorStreamImp>().To<SunellVendorStreamImp>();
            container.Bind<ISunellVendorPtzImp>().To<SunellVendorPtzImp>();
            container.Bind<ISunellVendorDeviceRecordImp>().To<SunellVendorDeviceRecordImp>();

            container.Bind<ISunellDeviceAlarmRegisterHolder>().To<SunellDeviceAlarmRegisterHolder>().InSingletonScope();
            container.Bind<ISunellDeviceAlarm>().To<SunellDeviceAlarm>().InSingletonScope();

            container.Bind<ISunellDeviceSearch>().To<SunellSearch>();

            container.Bind<ISunellDeviceAutorization>().To<SunellDeviceAutorization>();
            // All the transient authorization objects share this one session holder.
            container.Bind<ISunellSessionHolder>().To<SunellSessionHolder>().InSingletonScope();
            container.Bind<ISunellSessionAutorization>().To<SunellSessionAutorization>();

            container.Bind<ISunellSettingsHolder>().To<SunellSettingsHolder>().InSingletonScope();
            container.Bind<ISunellDeviceSettings>().To<SunellDeviceSettings>();

            container.Bind<ISunellStreamHolder>().To<SunellStreamHolder>().InSingletonScope();
            // Every resolved ISunellStream is a separate instance, while ISunellStreamHolder
            // always resolves to the same shared object.
            container.Bind<ISunellStream>().To<SunellStream>();
            container.Bind<ISunellDeviceStream>().To<SunellDeviceStream>();

            container.Bind<ISunellDevicePtz>().To<SunellDevicePtz>();
            container.Bind<ISunellDeviceRecords>().To<SunellDeviceRecords>();
            container.Bind<ISunellDeviceExportRecordStream>().To<SunellDeviceExportRecordStream>();
            container.Bind<ISunellDeviceOnlineRecordStream>().To<SunellDeviceOnlineRecordStream>();
        }
    }
}
