/*
 * Event data pairing a snapshot count with a snapshot interval. Both integers are stored exactly
 * as given, with no range checking.
 */
using System;

namespace GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs
{
    public class SnapshotSettingsChangedEventArgs: EventArgs
    {
        public int SnapshotCount { get; private set; }
        public int SnapshotInterval { get; private set; }

        public SnapshotSettingsChangedEventArgs(int snapshotCount, int snapshotInterval)
        {
            SnapshotCount = snapshotCount;
            SnapshotInterval = snapshotInterval;
        }
    }
}
