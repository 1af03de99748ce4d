/*
 * Carries one DeviceSearchInfo to handlers of a device-search event; the value is set once in the
 * constructor and then only read.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public sealed class SearchDevicesEventArgs : EventArgs
    {
        readonly DeviceSearchInfo _deviceSearchInfo;
        public SearchDevicesEventArgs(DeviceSearchInfo deviceSearchInfo)
        {
            _deviceSearchInfo = deviceSearchInfo;
        }

        public DeviceSearchInfo DeviceSearchInfo
        {
            get { return _deviceSearchInfo; }
        }
    }
}
