/*
 * Carries an alarm-input event from a device and adds the number of the input that changed. Its
 * device alarm type is always Alarm and its event type always AlarmInput. Source builds a readable
 * message from resource formats that differ for the start and the end of the alarm.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents arguments for ALARM IN event.
    /// </summary>
    public class DeviceAlarmInputEventArgs : DeviceAlarmEventArgs
    {
        private readonly int _alarmInputNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAlarmInputEventArgs" /> class.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="isActive">Is alarm active.</param>
        /// <param name="alarmInputNumber">The alarm input number.</param>
        /// <param name="dateTime">The date time.</param>
        public DeviceAlarmInputEventArgs(IDevice device, bool isActive, int alarmInputNumber,
            DateTime? dateTime = null)
            : base(DeviceAlarmTypes.Alarm, device, isActive, dateTime)
        {
            _alarmInputNumber = alarmInputNumber;
        }

        /// <summary>
        /// Gets the alarm input number.
        /// </summary>
        /// <value>The alarm input number.</value>
        public int AlarmInputNumber
        {
            get { return _alarmInputNumber; }
        }

        /// <summary>
        /// Gets the source of event.
        /// </summary>
        /// <value>The source.</value>
        public override string Source
        {
            get
            {
                // An inactive alarm uses the stop format; example: input 3 with IsActive false
                // formats AlarmInputSourceMessageStop with 3, while an active one formats
                // AlarmInputSourceMessage.
                if (!IsActive)
                {
                    return string.Format(Resources.AlarmInputSourceMessageStop, AlarmInputNumber);
                }
                return string.Format(Resources.AlarmInputSourceMessage, AlarmInputNumber);
            }
        }

        /// <summary>
        /// Gets the alarm event type.
        /// </summary>
        /// <value>The alarm event type.</value>
        public override AlarmEventType AlarmEventType
        {
            get { return AlarmEventType.AlarmInput; }
        }
    }
}
