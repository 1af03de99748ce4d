/*
 * Alarm source for detection on a channel. It stores the channel both by Guid and as a
 * MarshalChannel reference, alongside the rule fields it inherits.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources
{
    [Serializable]
    public class MarshalAlarmSourceDetection : MarshalAlarmSourceBase
    {
        private Guid _guidChannel;
        private MarshalChannel _channel;

        public Guid GuidChannel
        {
            get { return _guidChannel; }
            set { _guidChannel = value; }
        }

        public MarshalChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }
    }
}
