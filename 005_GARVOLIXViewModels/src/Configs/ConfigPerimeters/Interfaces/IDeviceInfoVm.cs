using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces
{
    /// <summary>
    /// Вью-модель инфорации об устройстве, отпрвителе RTSP, готовом к использованию.
    /// </summary>
    public interface IDeviceInfoVm
    {        
        /// <summary>
        /// Guid
        /// </summary>
        Guid GUID { get; set; }

        /// <summary>
        /// Устройство
        /// </summary>
        clDevice Device { get; set; }

        /// <summary>
        /// Признак того, что устройство привязано
        /// </summary>
        bool AlreadyInPerimeter { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        string Ip { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        string DeviceType { get; set; }

        /// <summary>
        /// Порт
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// Серийный номер
        /// </summary>
        string SerialNo { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Признак того, что устронйство использует RTSP-подключение
        /// </summary>
        bool UseRtspConnection { get; set; }

        /// <summary>
        /// Включить RTSP-подключение вручную
        /// </summary>
        DevExpress.Xpf.Mvvm.DelegateCommand RtspConnectionCommand { get; }

        /// <summary>
        /// Отключить RTSP-подключение вручную, переключившись на SDK
        /// </summary>
        DevExpress.Xpf.Mvvm.DelegateCommand SDKConnectionCommand { get; }

        /// <summary>
        /// Text list of servers the device is bound to; SetServerList fills it.
        /// </summary>
        string ServerList { get; set; }

        /// <summary>
        /// Tells whether the user may switch between RTSP and SDK.
        /// </summary>
        bool CanChangeRtspConnection { get; set; }

        bool IsOnvifProtocolControl { get; }

        string ProtocolControl { get; set; }
        void SetServerList();
        /// <summary>
        /// Removes one server from ServerList when the device is unbound from it.
        /// </summary>
        void RemoveServerFromList(string server);
        /// <summary>
        /// Checks whether the device is already bound to the given server.
        /// </summary>
        bool IsAlreadyInPerimeter(clConfigServer server);
    }
}
