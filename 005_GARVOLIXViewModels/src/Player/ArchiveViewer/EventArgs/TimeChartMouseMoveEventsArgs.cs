/*
 * Event data carrying a single numeric increment from time-chart mouse movement, fixed at
 * construction.
 */
using System;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs
{
    public class TimeChartMouseMoveEventsArgs : System.EventArgs
    {
        public TimeChartMouseMoveEventsArgs(double increment)
        {
            Increment = increment;
        }

        public double Increment { get; private set;}
    }
}
