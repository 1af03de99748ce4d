/*
 * Event data carrying one clSurvGrid instance, which is set at construction and is read-only
 * afterwards through the Surveillance property.
 */
using System;
using GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.ViewModels.Surveillance
{
    public class SurveillanceChangedEventArgs: EventArgs
    {
        #region Constructor

        public SurveillanceChangedEventArgs(clSurvGrid surveillance)
        {
            Surveillance = surveillance;
        }

        #endregion

        #region Properties

        public clSurvGrid Surveillance { get; private set; }
        #endregion
    }
}
