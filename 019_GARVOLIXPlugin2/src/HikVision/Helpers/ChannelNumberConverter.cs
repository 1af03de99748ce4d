/*
 * Translates channel numbers between the plugin's numbering and the SDK's, using the device's
 * channel counts and start values read from the settings holder under its DeviceInfoV30 key. Both
 * methods return -1 when no device info is stored or the number falls outside the ranges handled.
 */
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.Plugin2.HikVision.Helpers
{
    internal class ChannelNumberConverter : IChannelNumberConverter
    {
        private const int INVALID_NUMBER = -1;

        private readonly IHikVisionSettingsHolder _settingsHolder;

        public ChannelNumberConverter(IHikVisionSettingsHolder settingsHolder)
        {
            _settingsHolder = settingsHolder;
        }

        public int ToDeviceChannelNumber(System.Guid deviceGuid, int orderNum)
        {
            var key = new KeySettings(typeof(DeviceInfoV30), deviceGuid);
            var deviceInfo = _settingsHolder.GetByKey<DeviceInfoV30>(key);
            if (deviceInfo == null) return INVALID_NUMBER;

            var chanNum = deviceInfo.ChanNum;
            var startDChan = deviceInfo.StartDChan;

            // Example with ChanNum 4 and StartDChan 33: 2 maps to 1, 34 maps to 4 + 34 - 33 = 5,
            // and 5 through 32 return -1.
            if (orderNum <= chanNum) 
                return orderNum - 1;
            if (orderNum >= startDChan)
                return chanNum + orderNum - startDChan;

            return INVALID_NUMBER;
        }

        public int ToSdkDeviceChannelNumber(System.Guid deviceGuid, int channelNumber)
        {
            var key = new KeySettings(typeof (DeviceInfoV30), deviceGuid);
            var deviceInfo = _settingsHolder.GetByKey<DeviceInfoV30>(key);
            if (deviceInfo == null) return INVALID_NUMBER;

            var chanNum = deviceInfo.ChanNum;
            var ipChanNum = deviceInfo.IPChanNum;
            var startChannel = deviceInfo.StartChan;
            var startDChan = deviceInfo.StartDChan;

            // Example with ChanNum 4, IPChanNum 8, StartChan 1 and StartDChan 33: 2 maps to 3, 5
            // maps to 33 + 5 - 4 = 34, and 12 or more returns -1.
            if (channelNumber < chanNum)
                return startChannel + channelNumber;

            if (channelNumber < chanNum + ipChanNum)
                return startDChan + channelNumber - chanNum;

            return INVALID_NUMBER;
        }
    }
}
