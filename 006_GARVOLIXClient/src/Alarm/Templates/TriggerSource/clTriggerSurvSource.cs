/*
 * Holds the grid a trigger opens, both as a guid and, once loaded, as a clSurvGrid object. On the
 * way to the marshal form, the object's guid takes priority over the stored one.
 */
using System;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.Client.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// A trigger opening a surveillance grid (MarshalTriggerSurvSource).
    /// </summary>
    public class clTriggerSurvSource : clTriggerSourceBase
    {
        public Guid SurvGuid { get; set; }

        public clSurvGrid SurvGrid { get; set; }

        internal override void Update(MarshalTriggerSourceBase mSource)
        {
            var mSurvSource = (MarshalTriggerSurvSource)mSource;
            SurvGuid = mSurvSource.SurvGuid;
            SurvGrid = mSurvSource.SurvGrid != null ? new clSurvGrid(mSurvSource.SurvGrid) : null;
        }

        /// <summary>
        /// Example: with SurvGuid A and a grid whose Guid is B, the marshal gets B plus the grid's
        /// marshal form; with no grid it gets A and a null grid.
        /// </summary>
        internal override void FillMarshal(MarshalTriggerSourceBase mSource)
        {
            ((MarshalTriggerSurvSource)mSource).SurvGuid = SurvGrid != null ? SurvGrid.Guid : SurvGuid;
            ((MarshalTriggerSurvSource)mSource).SurvGrid = SurvGrid != null ? SurvGrid.CreateMarshal() : null;
        }
    }
}
