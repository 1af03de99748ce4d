using System;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.MarshalObjects.Marshal.ConfigWindows
{
    /// <summary>
    /// One monitor of a window layout, by its number, and the surveillance grid it shows.
    /// </summary>
    [Serializable]
    public class MarshalConfigWindowMonitor : MarshalObject
    {
        public Guid ConfigWindowGuid { get; set; }

        public int Number { get; set; }

        public Guid SurvGridGuid { get; set; }

        public MarshalSurvGrid SurvGrid { get; set; }
    }
}
