using System;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// The trigger opens a given surveillance grid.
    /// </summary>
    [Serializable]
    public class MarshalTriggerSurvSource : MarshalTriggerSourceBase
    {
        public Guid SurvGuid { get; set; }

        public MarshalSurvGrid SurvGrid { get; set; }
    }
}
