/*
 * Backs the schedules settings tab. It coordinates a schedule list, a period editor and a schedule
 * graph. Choosing a schedule in the list loads it into both the graph and the period editor. A
 * change of periods refreshes the graph for all days or for one day type. Switching to the tab
 * re-initialises the list and loads its currently selected schedule.
 */
using GARVOLIX.Client.Schedule;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;
using GARVOLIX.ViewModels.Configs;
using System.Collections.ObjectModel;

namespace GARVOLIX.ViewModels.ConfigSchedules
{
  public class SchedulesViewModel : TabMain, ISchedulesViewModel
  {
    private readonly ObservableCollection<clSchedule> _schedules = new ObservableCollection<clSchedule>();

    #region ctor

    public SchedulesViewModel(ISchedulesListControlVm schedulesListControlVm, ISchedulePeriodsControlVm schedulePeriodsControlVm,
      IScheduleWatchControlVm scheduleWatchControlVm)
    {
      SchedulesListControlVm = schedulesListControlVm;
      ScheduleWatchControlVm = scheduleWatchControlVm;
      SchedulePeriodsControlVm = schedulePeriodsControlVm;
      // Selecting a schedule in the list goes through InitializationData, the same path
      // SwitchTabPage uses.
      SchedulesListControlVm.OnSelectedChangedSchedule += SchedulesListControlVm_OnSelectedChangedSchedule;
      SchedulePeriodsControlVm.OnScheduleDayChanged += SchedulePeriodsControlVm_OnScheduleDayChanged;
    }

    private void SchedulePeriodsControlVm_OnScheduleDayChanged(object sender, ScheduleDayChangedEventArgs e)
    {
      // The graph is redrawn for every day when the change covers all days, and otherwise only for
      // the changed day type.
      if (e.AllDays)
        ScheduleWatchControlVm.Refresh();
      else
      {
        ScheduleWatchControlVm.Refresh(e.DayType);
      }
    }

    private void SchedulesListControlVm_OnSelectedChangedSchedule(object sender, SelectedChangedScheduleEventArgs e)
    {
      InitializationData(e.Schedule);
    }

    private void InitializationData(clSchedule schedule)
    {
      // The graph and the period editor receive the same schedule. The header is always the fixed
      // schedules title, whichever schedule is loaded.
      ScheduleWatchControlVm.Initialization(schedule);
      SchedulePeriodsControlVm.Initialization(schedule);
      SelectedTabItemHeader = Resources.AppMenuItemListVm_ConfigSystemVm_Schedules;
    }

    #endregion

    #region Properties

    public ObservableCollection<clSchedule> Schedules
    {
      get { return _schedules; }
    }
    /// <summary>
    ///   Перечень расписаний
    /// </summary>
    public ISchedulesListControlVm SchedulesListControlVm { get; private set; }

    /// <summary>
    ///   Настройка периодов
    /// </summary>
    public ISchedulePeriodsControlVm SchedulePeriodsControlVm { get; private set; }

    /// <summary>
    ///   График расписания 
    /// </summary>
    public IScheduleWatchControlVm ScheduleWatchControlVm { get; private set; }

    /// <summary>
    /// Always false.
    /// </summary>
    public bool IsInEditMode
    {
      get { return false; }
    }
    #endregion

    /// <summary>
    /// The index is ignored because this tab has a single page. The list is initialised before its
    /// SelectedSchedule is read.
    /// </summary>
    protected override void SwitchTabPage(int index)
    {
      SchedulesListControlVm.Initialization();
      InitializationData(SchedulesListControlVm.SelectedSchedule);
    }
  }
}
