/*
 * Registers every Dahua implementation in the Ninject kernel inherited from IoCPluginCore.
 * DahuaVendorImp is the single vendor entry point. Holders, the alarm service and the session
 * holder are singletons, so their state is shared. All other bindings use Ninject's default
 * transient scope and yield a new object on each resolution.
 */
using Ninject;
using GARVOLIX.PluginCore;
using GARVOLIX.Plugin1.Dahua;
using GARVOLIX.Plugin1.Dahua.Alarm;
using GARVOLIX.Plugin1.Dahua.DeviceRecords;
using GARVOLIX.Plugin1.Dahua.Interfaces;
using GARVOLIX.Plugin1.Dahua.Ptz;
using GARVOLIX.Plugin1.Dahua.Search;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;
using GARVOLIX.Plugin1.Dahua.Settings;
using GARVOLIX.Plugin1.Dahua.Streams;
using GARVOLIX.Plugin1.Dahua.VendorPartImp;

namespace GARVOLIX.Plugin1
{
    /// <summary>
    /// точка входа в плагин IoC
    /// </summary>
    public class IoCPlugin : IoCPluginCore
    {
        /// <summary>
        /// Override invoked by the base container setup; it adds only the Dahua bindings.
        /// </summary>
        protected override void RegisterInternal()
        {
            RegisterDahua(_container);
        }

        /// <summary>
        /// Регистрация классов реализующих интерфейсы для внешнего обращения
        /// </summary>
        /// <param name="container"></param>
        private void RegisterDahua(IKernel container)
        {
            // One shared vendor instance backs every IBaseVendorImp request.
            container.Bind<IBaseVendorImp>().To<DahuaVendorImp>().InSingletonScope();

            // Per-feature vendor parts are transient, so each resolution builds a new object
            // around the shared holders.
            container.Bind<IDahuaVendorAlarmImp>().To<DahuaVendorAlarmImp>();
            container.Bind<IDahuaVendorSearchDeviceImp>().To<DahuaVendorSearchDeviceImp>();
            container.Bind<IDahuaVendorConnectionImp>().To<DahuaVendorConnectionImp>();
            container.Bind<IDahuaVendorSettingsImp>().To<DahuaVendorSettingsImp>();
            container.Bind<IDahuaVendorStreamImp>().To<DahuaVendorStreamImp>();
            container.Bind<IDahuaVendorPtzImp>().To<DahuaVendorPtzImp>();
            container.Bind<IDahuaVendorDeviceRecordImp>().To<DahuaVendorDeviceRecordImp>();

            // Both are singletons, so alarm registrations and the alarm service are shared by
            // every alarm, connection and settings part.
            container.Bind<IDahuaDeviceAlarmRegisterHolder>().To<DahuaDeviceAlarmRegisterHolder>().InSingletonScope();
            container.Bind<IDahuaDeviceAlarm>().To<DahuaDeviceAlarm>().InSingletonScope();
            container.Bind<IDahuaDeviceSearch>().To<DahuaDeviceSearch>();

            container.Bind<IDahuaDeviceAutorization>().To<DahuaDeviceAutorization>();
            // Only the session holder is shared; the authorization objects built on it are new on
            // each resolution.
            container.Bind<IDahuaSessionHolder>().To<DahuaSessionHolder>().InSingletonScope();
            container.Bind<IDahuaSessionAutorization>().To<DahuaSessionAutorization>();

            // A singleton, so channel configurations cached by DahuaStream are shared across
            // stream instances, provided IoCPluginCore.Instance resolves from this kernel.
            container.Bind<IDahuaSettingsHolder>().To<DahuaSettingsHolder>().InSingletonScope();
            container.Bind<IDahuaDeviceSettings>().To<DahuaDeviceSettings>();

            // The shared holder keeps the streams, and each IDahuaStream resolution creates a
            // DahuaStream with its own _playId.
            container.Bind<IDahuaStreamHolder>().To<DahuaStreamHolder>().InSingletonScope();
            container.Bind<IDahuaStream>().To<DahuaStream>();
            container.Bind<IDahuaDeviceStream>().To<DahuaDeviceStream>();

            container.Bind<IDahuaDevicePtz>().To<DahuaDevicePtz>();

            // Archive and record-stream services are transient.
            container.Bind<IDahuaDeviceRecords>().To<DahuaDeviceRecords>();
            container.Bind<IDahuaDeviceExportRecordStream>().To<DahuaDeviceExportRecordStream>();
            container.Bind<IDahuaDeviceOnlineRecordStream>().To<DahuaDeviceOnlineRecordStream>();
        }
    }
}
