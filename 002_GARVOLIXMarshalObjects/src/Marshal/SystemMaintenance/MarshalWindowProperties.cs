/*
 * Stores, as a serializable object, the last position, size, state and monitor of a user's window
 * of a given type, with the surveillance grid it held. The user and the grid each appear both as a
 * Guid and as an object, and nothing here keeps each pair in step.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;

namespace GARVOLIX.MarshalObjects.Marshal.SystemMaintenance
{
    /// <summary>
    /// Where and how a user's window was last shown, and the surveillance grid it held.
    /// </summary>
    [Serializable]
    public class MarshalWindowProperties : MarshalObject
    {
        public Guid UserGuid { get; set; }

        public MarshalUser User { get; set; }

        public WindowType WindowType { get; set; }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public int WindowState { get; set; }

        public int MonitorNumber { get; set; }

        public Guid SurveillanceGridGuid { get; set; }

        public MarshalSurvGrid Surveillance { get; set; }
    }
}
