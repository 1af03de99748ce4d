/*
 * Serializable ONVIF link for one device: the device Guid and its device service URL, held in
 * backing fields with pass-through accessors and no checks on the URL.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [Serializable]
    public class MarshalOnvif : MarshalObject
    {
        private string _urlDeviceService;
        private Guid _deviceGuid;
        public Guid DeviceGuid
        {
            get
            {
                return _deviceGuid;
            }
            set
            {
                _deviceGuid = value;
            }
        }

        public string UrlDeviceService
        {
            get
            {
                return _urlDeviceService;
            }
            set
            {
                _urlDeviceService = value;
            }
        }
    }
}
