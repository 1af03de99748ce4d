/*
 * EventArgs wrapper that carries one PerimeterDeviceStatusChanged event, fixed by the constructor
 * and exposed read-only as EventChanged.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs
{
    public class PerimeterDeviceStatusChangedEventArgs : EventArgs
    {
        private readonly PerimeterDeviceStatusChanged _eventChanged;

        public PerimeterDeviceStatusChanged EventChanged
        {
            get { return _eventChanged; }
        }

        public PerimeterDeviceStatusChangedEventArgs(PerimeterDeviceStatusChanged eventChanged)
        {
            _eventChanged = eventChanged;
        }
    }
}
