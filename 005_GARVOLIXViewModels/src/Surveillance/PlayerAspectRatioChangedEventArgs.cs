/*
 * Event data holding one read-only flag that says whether a player keeps its aspect ratio.
 */
using System;

namespace GARVOLIX.ViewModels.Surveillance
{
    public class PlayerAspectRatioChangedEventArgs : EventArgs
    {
        public bool KeepAspectRatio { get; private set; }

        public PlayerAspectRatioChangedEventArgs(bool keepAspectRatio)
        {
            KeepAspectRatio = keepAspectRatio;
        }
    }
}
