/*
 * Registers the ONVIF implementations of the plugin's vendor, alarm, search, connection, settings,
 * stream, PTZ, authorization and record interfaces in the Ninject kernel that the base
 * IoCPluginCore supplies to RegisterInternal.
 */
using Ninject;
using GARVOLIX.Plugin5.Onvif;
using GARVOLIX.Plugin5.Onvif.Alarm;
using GARVOLIX.Plugin5.Onvif.Core.Events;
using GARVOLIX.Plugin5.Onvif.DeviceRecords;
using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.Plugin5.Onvif.Ptz;
using GARVOLIX.Plugin5.Onvif.Search;
using GARVOLIX.Plugin5.Onvif.Settings;
using GARVOLIX.Plugin5.Onvif.SessionAutorization;
using GARVOLIX.Plugin5.Onvif.Streams;
using GARVOLIX.Plugin5.Onvif.VendorPartImp;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.DeviceSearch;

namespace GARVOLIX.Plugin5
{
    public class IoCPlugin : IoCPluginCore
    {
        protected override void RegisterInternal()
        {
            //регистрация реализаций сущностей
            RegisterOnvif(_container);
        }

        /// <summary>
        /// регистрация реализаций сущностей для Onvif устройств
        /// </summary>
        /// <param name="container"></param>
        private void RegisterOnvif(IKernel container)
        {
            // Bindings with InSingletonScope share one instance per kernel; every other binding
            // creates a new instance on each resolution.
            container.Bind<IBaseVendorImp>().To<OnvifVendorImp>().InSingletonScope();

            container.Bind<IOnvifVendorAlarmImp>().To<OnvifVendorAlarmImp>();
            container.Bind<IOnvifVendorSearchDeviceImp>().To<OnvifVendorSearchDeviceImp>();
            container.Bind<IOnvifVendorConnectionImp>().To<OnvifVendorConnectionImp>();
            container.Bind<IOnvifVendorSettingsImp>().To<OnvifVendorSettingsImp>();

            container.Bind<IOnvifVendorStreamImp>().To<OnvifVendorStreamImp>();
            container.Bind<IOnvifVendorPtzImp>().To<OnvifVendorPtzImp>();

            container.Bind<IOnvifVendorDeviceRecordImp>().To<OnvifVendorDeviceRecordImp>();

            // The alarm register holder, the device alarm and the device-event registry are
            // singletons, so all alarm subscriptions in the kernel share one OnvifDeviceAlarm and
            // therefore one DeviceEventService.
            container.Bind<IOnvifDeviceAlarmRegisterHolder>().To<OnvifDeviceAlarmRegisterHolder>().InSingletonScope();
            container.Bind<IOnvifDeviceAlarm>().To<OnvifDeviceAlarm>().InSingletonScope();
            container.Bind<IOnvifDeviceSearch>().To<OnvifDeviceSearch>();

            container.Bind<IOnvifDeviceAutorization>().To<OnvifDeviceAutorization>();
            // The settings holder is a singleton, while the settings, stream, PTZ and record
            // services are transient.
            container.Bind<IOnvifSettingsHolder>().To<OnvifSettingsHolder>().InSingletonScope();
            container.Bind<IOnvifDeviceSettings>().To<OnvifDeviceSettings>();
            container.Bind<IOnvifDeviceStream>().To<OnvifDeviceStream>();
            container.Bind<IOnvifDevicePtz>().To<OnvifDevicePtz>();
            container.Bind<IOnvifDeviceRecords>().To<OnvifDeviceRecords>();
            container.Bind<IDeviceEvents>().To<DeviceEvents>().InSingletonScope();
        }
    }
}
