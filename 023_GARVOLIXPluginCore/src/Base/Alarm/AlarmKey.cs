using System;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm
{
    /// <summary>
    /// Alarm key
    /// </summary>
    internal class AlarmKey : IAlarmKey
    {
        /// <summary>
        /// Gets the device info.
        /// </summary>
        /// <value>
        /// The device info.
        /// </value>
        public DeviceInfo DeviceInfo { get; private set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public AlarmType Type { get; private set; }

        /// <summary>
        /// Gets the input number.
        /// </summary>
        /// <value>
        /// The input number.
        /// </value>
        public int InputNumber { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmKey"/> class.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="type">The type.</param>
        /// <param name="inputNumber">The input number.</param>
        /// <exception cref="System.ArgumentNullException">
        /// deviceInfo is null
        /// or
        /// type is null
        /// </exception>
        public AlarmKey(DeviceInfo deviceInfo, AlarmType type, int inputNumber)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(deviceInfo, "deviceInfo is null");
            // AlarmType is an enum, so this check has nothing to reject on a value it is given.
            ExceptionHelper.ThrowIfArgumentIsNull(type, "type is null");
            DeviceInfo = deviceInfo;
            Type = type;
            InputNumber = inputNumber;
        }
        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/>, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var other = obj as IAlarmKey;
            if (other == null)
                return false;
            // Two keys match on IP (case-insensitive), port, alarm type and input number; other
            // DeviceInfo fields are ignored.
            return string.Equals(DeviceInfo.Ip, other.DeviceInfo.Ip, StringComparison.OrdinalIgnoreCase) && DeviceInfo.Port == other.DeviceInfo.Port && Type == other.Type && InputNumber == other.InputNumber;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Only uses values that equal keys share, so hashing stays consistent with Equals. The
            // IP is hashed ignoring case, as Equals compares it. GetType() is the same for every
            // AlarmKey, so type and input number do not spread the hash.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(DeviceInfo.Ip) ^ DeviceInfo.Port.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
