using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// Records the channel, and when IsPostRecord is set goes on for PostRecordSecond seconds after
    /// the event ends.
    /// </summary>
    [Serializable]
    public class MarshalTriggerRecordParameters : MarshalTriggerParametersBase
    {
        public bool IsPostRecord { get; set; }

        public int PostRecordSecond { get; set; }
    }
}
