using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// The trigger acts on a given channel.
    /// </summary>
    [Serializable]
    public class MarshalTriggerChannelSource : MarshalTriggerSourceBase
    {
        public Guid ChannelGuid { get; set; }

        public MarshalChannel Channel { get; set; }
    }
}
