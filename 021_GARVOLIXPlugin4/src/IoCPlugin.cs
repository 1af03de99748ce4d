/*
 * Registers the XM vendor's services in the Ninject kernel that the core plugin supplies.
 * RegisterInternal overrides the core hook and hands the inherited _container to RegisterXm. The
 * vendor entry point and the holders for alarm registrations, sessions, settings and streams are
 * bound in singleton scope, so every object resolved from this kernel shares one instance of each.
 * The per-feature vendor parts and device operations are bound without a scope, so each resolution
 * builds a new one.
 */
using GARVOLIX.PluginCore;
using GARVOLIX.Plugin4.XM;
using GARVOLIX.Plugin4.XM.Alarm;
using GARVOLIX.Plugin4.XM.DeviceRecords;
using GARVOLIX.Plugin4.XM.Interfaces;
using GARVOLIX.Plugin4.XM.Ptz;
using GARVOLIX.Plugin4.XM.Search;
using GARVOLIX.Plugin4.XM.SessionAutorization;
using GARVOLIX.Plugin4.XM.Settings;
using GARVOLIX.Plugin4.XM.VendorPartImp;
using GARVOLIX.Plugin4.Xm.Streams;
using GARVOLIX.SdkWrapper;
using Ninject.Syntax;

namespace GARVOLIX.Plugin4
{
    public class IoCPlugin : IoCPluginCore
    {
        protected override void RegisterInternal()
        {

            RegisterXm(_container);
        }

        private void RegisterXm(Ninject.IKernel container)
        {
            // Singleton, so every resolution of IBaseVendorImp returns the same XmVendorImp
            // instance.
            container.Bind<IBaseVendorImp>().To<XmVendorImp>().InSingletonScope();

            container.Bind<IXmVendorAlarmImp>().To<XmVendorAlarmImp>();
            container.Bind<IXmVendorSearchDeviceImp>().To<XmVendorSearchDeviceImp>();
            container.Bind<IXmVendorConnectionImp>().To<XmVendorConnectionImp>();
            container.Bind<IXmVendorSettingsImp>().To<XmVendorSettingsImp>();
            container.Bind<IXmVendorStreamImp>().To<XmVendorStreamImp>();
            container.Bind<IXmVendorPtzImp>().To<XmVendorPtzImp>();
            container.Bind<IXmVendorDeviceRecordImp>().To<XmVendorDeviceRecordImp>();

            // One shared registry: the singleton XmDeviceAlarm receives it in its constructor, so
            // the SDK callback and the listen calls see the same registered logins.
            container.Bind<IXmDeviceAlarmRegisterHolder>().To<XmDeviceAlarmRegisterHolder>().InSingletonScope();

            container.Bind<IXmDeviceAlarm>().To<XmDeviceAlarm>().InSingletonScope();
            container.Bind<IXmDeviceSearch>().To<XmDeviceSearch>();



            container.Bind<IXmDeviceAutorization>().To<XmDeviceAutorization>();
            // Shared session state; the authorization classes bound around it are created fresh
            // each time.
            container.Bind<IXmSessionHolder>().To<XmSessionHolder>().InSingletonScope();
            container.Bind<IXmSessionAutorization>().To<XmSessionAutorization>();

            container.Bind<IXmSettingsHolder>().To<XmSettingsHolder>().InSingletonScope(); //настройки
            container.Bind<IXmDeviceSettings>().To<XmDeviceSettings>();

            // The stream holder is shared, while XmStream and XmDeviceStream get a new instance
            // per request.
            container.Bind<IXmStreamHolder>().To<XmStreamHolder>().InSingletonScope();
            container.Bind<IXmStream>().To<XmStream>();
            container.Bind<IXmDeviceStream>().To<XmDeviceStream>();

            container.Bind<IXmDevicePtz>().To<XmDevicePtz>();


            container.Bind<IXmDeviceRecords>().To<XmDeviceRecords>();
            container.Bind<IXmDeviceExportRecordStream>().To<XmDeviceExportRecordStream>();
            container.Bind<IXmDeviceOnlineRecordStream>().To<XmDeviceOnlineRecordStream>();
        }
    }
}
