/*
 * Two EventArgs wrappers, each holding one event object passed to its constructor and exposing it
 * read-only as EventChanged. The first carries a PerimeterChanged event. The second carries a
 * PerimeterChannelEvent, under the same property name.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs
{
    public class PerimeterChangedEventArgs : EventArgs
    {
        private readonly PerimeterChanged _eventChanged;

        public PerimeterChanged EventChanged
        {
            get { return _eventChanged; }
        }

        public PerimeterChangedEventArgs(PerimeterChanged eventChanged)
        {
            _eventChanged = eventChanged;
        }
    }

    public class PerimeterChannelChangedEventArgs : EventArgs
    {
        private readonly PerimeterChannelEvent _eventChanged;

        public PerimeterChannelEvent EventChanged
        {
            get { return _eventChanged; }
        }

        public PerimeterChannelChangedEventArgs(PerimeterChannelEvent eventChanged)
        {
            _eventChanged = eventChanged;
        }
    }
}
