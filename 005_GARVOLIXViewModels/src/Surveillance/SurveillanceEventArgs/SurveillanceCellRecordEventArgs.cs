/*
 * Event data holding one read-only IsRecording flag, which is set once when the object is
 * constructed.
 */
using System;

namespace GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs
{
    public class SurveillanceCellRecordEventArgs : EventArgs
    {
        public bool IsRecording { get; private set; }

        public SurveillanceCellRecordEventArgs(bool isRecording)
        {
            IsRecording = isRecording;
        }
    }
}
