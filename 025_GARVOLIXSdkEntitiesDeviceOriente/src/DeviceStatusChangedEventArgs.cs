/*
 * Carries the new and the previous status of a device for the IDevice.DeviceStatusChanged event.
 * Both are fixed at construction: the new status in a readonly field, the old one in an
 * auto-property with a private setter.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents an arguments of <see cref="IDevice.DeviceStatusChanged"/> event.
    /// </summary>
    public class DeviceStatusChangedEventArgs : EventArgs
    {
        private readonly DeviceStatuses _deviceStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStatusChangedEventArgs"/> class.
        /// </summary>
        /// <param name="deviceStatus">The device status.</param>
        /// <param name="oldStatus">The old status.</param>
        public DeviceStatusChangedEventArgs(DeviceStatuses deviceStatus, DeviceStatuses oldStatus)
        {
            _deviceStatus = deviceStatus;
            // Set through the private setter; nothing in this class changes it afterwards.
            OldStatus = oldStatus;
        }

        /// <summary>
        /// Gets status of the device.
        /// </summary>
        /// <value>The device status.</value>
        public DeviceStatuses DeviceStatus
        {
            get { return _deviceStatus; }
        }

        /// <summary>
        /// Gets the old status.
        /// </summary>
        /// <value>The old status.</value>
        public DeviceStatuses OldStatus { get; private set; }
    }
}
