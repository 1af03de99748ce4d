using DeviceStatus = GARVOLIX.IntegrationInterface.XmlSchemas.DeviceStatus;
using MarshalDeviceStatus = GARVOLIX.MarshalObjects.Marshal.Device.MarshalDeviceStatuses;

namespace GARVOLIX.IntegrationSupport.Helpers
{
    public static class ExtensionHelper
    {
        #region Methods
        /// <summary>
        /// Only Online maps to Ok. Offline and every other value, including any added to the enum
        /// later, map to Error.
        /// </summary>
        public static DeviceStatus ConvertTo(this MarshalDeviceStatus status)
        {
            DeviceStatus returnStatus;
            switch (status)
            {
                case MarshalDeviceStatus.Offline:
                    returnStatus = DeviceStatus.Error;
                    break;
                case MarshalDeviceStatus.Online:
                    returnStatus = DeviceStatus.Ok;
                    break;
                default:
                    returnStatus = DeviceStatus.Error;
                    break;
            }

            return returnStatus;
        }


        #endregion
    }
}
