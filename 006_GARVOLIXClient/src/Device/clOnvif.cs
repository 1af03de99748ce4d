using System;

namespace GARVOLIX.Client.Device
{
    /// <summary>
    /// The ONVIF data of a device: the address of its device service.
    /// </summary>
    public class clOnvif : clObject
    {
        public Guid DeviceGuid { get; set; }
        public string UrlDeviceService { get; set; }
    }
}
