/*
 * Reports an update to the alarm cell at a given grid position: which surveillance controller it
 * concerns and whether the alarm is active. All values are fixed at construction because the
 * setters are private.
 */
namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy
{
    using System;
    using Surveillance.Alarm;

    public class AlarmEventUpdatedEventArgs : EventArgs
    {
        public int GridPosition { get; private set; }

        public ISurveillanceAlarmCellController SurvCellVm { get; private set; }

        public bool IsActive { get; private set; }

        public AlarmEventUpdatedEventArgs(int position, ISurveillanceAlarmCellController survCellVm, bool isActive)
        {
            GridPosition = position;
            SurvCellVm = survCellVm;
            IsActive = isActive;
        }
    }
}
