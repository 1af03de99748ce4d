/*
 * Schedule editor view-model that exposes the edited schedule read-only, with an OnApply event.
 */
using System;
using GARVOLIX.Client.Schedule;

namespace GARVOLIX.ViewModels.Configs.ConfigSchedules.Interfaces
{
    public interface IScheduleEditViewModel
    {
        clSchedule Schedule { get; }

        /// <summary>
        /// Событие "Применить"
        /// </summary>
        event EventHandler OnApply;
    }
}
