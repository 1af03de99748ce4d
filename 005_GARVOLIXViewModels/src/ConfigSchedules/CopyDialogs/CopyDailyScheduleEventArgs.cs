/*
 * Event data that hands the copy-window view model for a daily-schedule copy to handlers; it is
 * set once in the constructor and read-only afterwards.
 */
namespace GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs {
    using System;

    using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces;

    public class CopyDailyScheduleEventArgs : EventArgs {
        public ISchedulesCopyWindowVm WindowVm { get; private set; }        

        public CopyDailyScheduleEventArgs(ISchedulesCopyWindowVm windowVm) {
            WindowVm = windowVm;
        }
    }
}
