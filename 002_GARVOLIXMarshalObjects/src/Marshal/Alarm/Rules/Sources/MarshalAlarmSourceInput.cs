/*
 * Alarm source tied to a numbered alarm input on a device. The device is stored both as a
 * MarshalDevice reference and by Guid, and the input number is a plain int that is not
 * range-checked here.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources
{
    [Serializable]
    public class MarshalAlarmSourceInput : MarshalAlarmSourceBase
    {
        private int _alarmInputNumber;
        private MarshalDevice _device;
        private Guid _deviceGuid;

        public int AlarmInputNumber
        {
            get { return _alarmInputNumber; }
            set { _alarmInputNumber = value; }
        }

        public MarshalDevice Device
        {
            get { return _device; }
            set { _device = value; }
        }

        public Guid DeviceGuid
        {
            get { return _deviceGuid; }
            set { _deviceGuid = value; }
        }
    }
}
