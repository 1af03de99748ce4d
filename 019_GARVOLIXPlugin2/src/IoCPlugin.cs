/*
 * Registers this plugin's HikVision types with the Ninject kernel inherited from IoCPluginCore.
 * RegisterInternal passes that kernel to RegisterHikVision, which binds each interface to its
 * concrete class. Six bindings are singletons: the vendor implementation and the alarm register,
 * alarm, session, settings and stream holders, so every consumer shares one of each. The remaining
 * bindings have no scope and are therefore transient under Ninject's default.
 */
using GARVOLIX.Plugin2.HikVision;
using GARVOLIX.Plugin2.HikVision.Alarm;
using GARVOLIX.Plugin2.HikVision.DeviceRecords;
using GARVOLIX.Plugin2.HikVision.Helpers;
using GARVOLIX.Plugin2.HikVision.Ptz;
using GARVOLIX.Plugin2.HikVision.Search;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.Plugin2.HikVision.Streams;
using GARVOLIX.Plugin2.HikVision.VendorPartImp;
using GARVOLIX.PluginCore;
using Ninject;

namespace GARVOLIX.Plugin2
{
    public class IoCPlugin : IoCPluginCore
    {
        protected override void RegisterInternal()
        {
            RegisterHikVision(_container);
        }

        private void RegisterHikVision(IKernel container)
        {
            container.Bind<IBaseVendorImp>().To<HikVisionVendorImp>().InSingletonScope();

            container.Bind<IHikVisionVendorAlarmImp>().To<HikVisionVendorAlarmImp>();
            container.Bind<IHikVisionVendorSearchDeviceImp>().To<HikVisionVendorSearchDeviceImp>();
            container.Bind<IHikVisionVendorConnectionImp>().To<HikVisionVendorConnectionImp>();
            container.Bind<IHikVisionVendorSettingsImp>().To<HikVisionVendorSettingsImp>();
            container.Bind<IHikVisionVendorStreamImp>().To<HikVisionVendorStreamImp>();
            container.Bind<IHikVisionVendorPtzImp>().To<HikVisionVendorPtzImp>(); 
            container.Bind<IHikVisionVendorDeviceRecordImp>().To<HikVisionVendorDeviceRecordImp>();

            container.Bind<IHikVisionDeviceAlarmRegisterHolder>().To<HikVisionDeviceAlarmRegisterHolder>().InSingletonScope();
            container.Bind<IHikVisionDeviceAlarm>().To<HikVisionDeviceAlarm>().InSingletonScope();        

            container.Bind<IHikVisionDeviceSearch>().To<HikVisionSearch>();

            container.Bind<IHikVisionDeviceAutorization>().To<HikVisionDeviceAutorization>();
            container.Bind<IHikVisionSessionHolder>().To<HikVisionSessionHolder>().InSingletonScope();
            container.Bind<IHikVisionSessionAutorization>().To<HikVisionSessionAutorization>();

            // HikVisionStream fetches this holder through IoCPluginCore.Instance.Get rather than
            // by constructor injection.
            container.Bind<IHikVisionSettingsHolder>().To<HikVisionSettingsHolder>().InSingletonScope();
            container.Bind<IHikVisionDeviceSettings>().To<HikVisionDeviceSettings>();

            container.Bind<IHikVisionStreamHolder>().To<HikVisionStreamHolder>().InSingletonScope();
            // Transient, so each resolution builds a new HikVisionStream with its own preview
            // handle and callback, while all of them share the single stream holder bound above.
            container.Bind<IHikVisionStream>().To<HikVisionStream>();
            container.Bind<IHikVisionDeviceStream>().To<HikVisionDeviceStream>();

            container.Bind<IHikVisionDevicePtz>().To<HikVisionDevicePtz>();
            // A new ChannelNumberConverter is injected into each HikVisionStream for converting
            // channel numbers.
            container.Bind<IChannelNumberConverter>().To<ChannelNumberConverter>();
            container.Bind<IHikVisionDeviceRecords>().To<HikVisionDeviceRecords>();
            container.Bind<IHikVisionDeviceExportRecordStream>().To<HikVisionDeviceExportRecordStream>();
            container.Bind<IHikVisionDeviceOnlineRecordStream>().To<HikVisionDeviceOnlineRecordStream>();
        }
    }
}
