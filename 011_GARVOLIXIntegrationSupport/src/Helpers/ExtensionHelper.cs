using DeviceStatus = GARVOLIX.IntegrationInterface.XmlSchemas.DeviceStatus;
using MarshalDeviceStatus = GARVOLIX.MarshalObjects.Marshal.Device.MarshalDeviceStatuses;

namespace GARVOLIX.IntegrationSupport.Helpers
{
    public static class ExtensionHelper
    {
        #region Methods
        /// <summary>
        /// Only Connected maps to Connected. NotAvailable and every other value, including any added
        /// to the enum later, map to Error.
        /// </summary>
        public static DeviceStatus ConvertTo(this MarshalDeviceStatus status)
        {
            DeviceStatus returnStatus;
            switch (status)
            {
                case MarshalDeviceStatus.NotAvailable:
                    returnStatus = DeviceStatus.Error;
                    break;
                case MarshalDeviceStatus.Connected:
                    returnStatus = DeviceStatus.Connected;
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
