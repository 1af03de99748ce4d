using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// Turns a PTZ camera to the given preset tour.
    /// </summary>
    [Serializable]
    public class MarshalTriggerPresetTransferParameters : MarshalTriggerParametersBase
    {
        public int SelectedPtzTourNumber { get; set; }
    }
}
