/*
 * Base for alarm arguments raised by a device: it adds the alarm type and the source device to the
 * active flag and optional time held by AlarmEventArgs. Derived classes pass a fixed type to this
 * constructor; DeviceAlarmInputEventArgs, for example, always passes Alarm. Both values are fixed
 * at construction and exposed read-only.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents an arguments for device alarm event.
    /// </summary>
    public abstract class DeviceAlarmEventArgs : AlarmEventArgs
    {
        /// <summary>
        /// Set once in the constructor; derived classes cannot change it afterwards.
        /// </summary>
        private readonly DeviceAlarmTypes _deviceAlarmType;
        private readonly IDevice _device;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAlarmEventArgs"/> class.
        /// </summary>
        /// <param name="deviceAlarmType">Type of the device alarm.</param>
        /// <param name="device">The device.</param>
        /// <param name="isActive">Is alarm active.</param>
        /// <param name="dateTime">The date time.</param>
        protected DeviceAlarmEventArgs(DeviceAlarmTypes deviceAlarmType, IDevice device, bool isActive,
            DateTime? dateTime = null)
            : base(isActive, dateTime)
        {
            _deviceAlarmType = deviceAlarmType;
            _device = device;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device
        {
            get { return _device; }
        }

        /// <summary>
        /// Gets type of the device alarm.
        /// </summary>
        /// <value>The type of the device alarm.</value>
        public DeviceAlarmTypes DeviceAlarmType
        {
            get { return _deviceAlarmType; }
        }
    }
}
