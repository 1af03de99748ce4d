/*
 * An alarm source for a single numbered alarm input on a device. It is built from a marshal,
 * turned back into one with CreateMarshal, and compared by device Guid and input number.
 */
using System;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Client.Alarm.Rules.Sources
{
    /// <summary>
    /// An alarm input of a device (MarshalAlarmSourceInput).
    /// </summary>
    public class clAlarmSourceInput : clAlarmSourceBase
    {
        public int AlarmInputNumber { get; set; }

        public Guid GuidDevice { get; set; }

        public clDevice Device { get; set; }

        /// <summary>
        /// Creates an empty source to be filled in by the caller.
        /// </summary>
        public clAlarmSourceInput()
        {
        }

        public clAlarmSourceInput(MarshalAlarmSourceInput mSource)
        {
            UpdateBase(mSource);
            AlarmInputNumber = mSource.AlarmInputNumber;
            GuidDevice = mSource.DeviceGuid;
            // A client device is built only when the marshal carries one; otherwise Device stays
            // null and only GuidDevice is known.
            Device = mSource.Device != null ? new clDevice(mSource.Device) : null;
        }

        public override MarshalAlarmSourceBase CreateMarshal()
        {
            // DeviceGuid is taken from the Device object when one is set, and otherwise falls back
            // to the stored GuidDevice.
            return FillMarshal(new MarshalAlarmSourceInput
                                   {
                                       AlarmInputNumber = AlarmInputNumber,
                                       DeviceGuid = Device != null ? Device.Guid : GuidDevice
                                   });
        }

        /// <summary>
        /// A device together with an input number identifies an input.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as clAlarmSourceInput;
            // Compares GuidDevice rather than Device. Example: two sources with the same
            // GuidDevice and input number 3 are equal even if only one has a Device object.
            return other != null && other.GuidDevice == GuidDevice && other.AlarmInputNumber == AlarmInputNumber;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields Equals uses, so equal sources always give equal hash
            // codes.
            return GuidDevice.GetHashCode() ^ AlarmInputNumber;
        }
    }
}
