/*
 * Carries one PerimeterStreamStatusChanged value through a standard EventArgs-based event, set
 * once in the constructor and read through EventChanged.
 */
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using System;

namespace GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs
{
    public class PerimeterStreamStatusChangedEventArgs:EventArgs
    {
        private readonly PerimeterStreamStatusChanged _eventChanged;
        public PerimeterStreamStatusChanged EventChanged { get { return _eventChanged; } }

        /// <summary>
        /// Stores the argument as given, null included.
        /// </summary>
        public PerimeterStreamStatusChangedEventArgs(PerimeterStreamStatusChanged eventChanged)
        {
            _eventChanged = eventChanged;
        }
    }
}
