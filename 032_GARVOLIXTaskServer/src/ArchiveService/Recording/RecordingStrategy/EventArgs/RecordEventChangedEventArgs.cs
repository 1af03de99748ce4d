/*
 * Event data carrying the archive event before and after a change. Both values are set once in the
 * constructor and are read-only afterwards.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs
{
    internal class RecordEventChangedEventArgs : System.EventArgs
    {
        public MarshalArchiveEvent OldEvent { get; private set; }
        public MarshalArchiveEvent NewEvent { get; private set; }

        public RecordEventChangedEventArgs(MarshalArchiveEvent oldEvent, MarshalArchiveEvent newEvent)
        {
            OldEvent = oldEvent;
            NewEvent = newEvent;
        }
    }
}
