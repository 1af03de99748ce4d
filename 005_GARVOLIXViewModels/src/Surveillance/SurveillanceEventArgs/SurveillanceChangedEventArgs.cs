/*
 * Event data carrying one clSurvGrid instance, set in the constructor and exposed through a
 * property with a private setter.
 */
using System;

namespace GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs
{
    public class SurveillanceChangedEventArgs: EventArgs
    {
        public GARVOLIX.Client.SurvGrid.clSurvGrid Surveillance { get; private set; }

        public SurveillanceChangedEventArgs(GARVOLIX.Client.SurvGrid.clSurvGrid surveillance)
        {
            Surveillance = surveillance;
        }
    }
}
