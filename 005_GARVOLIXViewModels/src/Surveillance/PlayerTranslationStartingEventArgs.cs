/*
 * Event data carrying one read-only Start flag, fixed when the object is constructed.
 */
using System;

namespace GARVOLIX.ViewModels.Surveillance
{
    public class PlayerTranslationStartingEventArgs: EventArgs
    {
        public bool Start { get; private set; }
        public PlayerTranslationStartingEventArgs(bool start)
        {
            Start = start;
        }
    }
}
