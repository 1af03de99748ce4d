using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid
{
    /// <summary>
    /// A channel placed in a cell of a surveillance grid, with how the cell shows it.
    /// </summary>
    [Serializable]
    public class MarshalSurvCell : MarshalObject
    {
        public Guid GridGuid { get; set; }

        /// <summary>
        /// The position number of the scheme cell the channel is shown in.
        /// </summary>
        public int GridPosition { get; set; }

        public Guid ChannelGuid { get; set; }

        public MarshalChannel Channel { get; set; }

        public int SelectedStreamTypeId { get; set; }

        public bool IsSoundSwitchOn { get; set; }

        public bool KeepAspectRatio { get; set; }
    }
}
