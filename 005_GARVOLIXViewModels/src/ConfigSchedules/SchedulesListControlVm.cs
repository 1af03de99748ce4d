/*
 * Backs a list of schedules that Initialization loads from clSchedule.GetAll. The list, the single
 * SelectedSchedule and the multi-row SelectedSchedules drive three cached commands. Add and Edit
 * both go through CreateOrUpdate, which builds a ScheduleEditViewModel and hands it to
 * OnScheduleAddEditWindowShow subscribers. After they return, a successfully saved schedule is
 * merged back into the list. Delete marks and saves removable schedules after a confirmation for
 * each one. Every change of SelectedSchedule re-initializes the period and week view models
 * resolved from IoCServiceViewModels and raises OnSelectedChangedSchedule.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigSchedules;
using GARVOLIX.ViewModels.Configs.ConfigSchedules.ScheduleEventArgs;
using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;

namespace GARVOLIX.ViewModels.ConfigSchedules
{
    /// <summary>
    /// Расписания
    /// </summary>
    public class SchedulesListControlVm : ViewModelBase, ISchedulesListControlVm
    {
        #region Variables
        /// <summary>
        /// This is the backing delegate for the explicit add and remove accessors below;
        /// CreateOrUpdate invokes it with the edit view model.
        /// </summary>
        private EventHandler<ScheduleAddEditDialogShowEventArgs> _showScheduleAddEditWindowEvent;
        /// <summary>
        /// Событие показа окна Add/Edit schedule
        /// </summary>
        public event EventHandler<ScheduleAddEditDialogShowEventArgs> OnScheduleAddEditWindowShow
        {
            add { _showScheduleAddEditWindowEvent += value; }
            remove { _showScheduleAddEditWindowEvent -= value; }
        }

        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _deleteCommand;
        private clSchedule _selectedSchedule;
        private IList _selectedSchedules;
        /// <summary>
        /// This is the backing delegate for OnSelectedChangedSchedule, which is raised from the
        /// SelectedSchedule setter and again after a save.
        /// </summary>
        private EventHandler<SelectedChangedScheduleEventArgs> _selectedChangedScheduleEvent;

        #endregion

        #region constructor
        /// <summary>
        /// Конструктор
        /// </summary>
        public SchedulesListControlVm()
        {
            // Created once; Initialization clears and refills this instance, so bindings keep the
            // same collection.
            Schedules = new ObservableCollection<clSchedule>();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Можно ли добавить
        /// </summary>
        /// <returns></returns>
        private bool CanAddInternal()
        {
            return true;
        }

        /// <summary>
        /// Добавить
        /// </summary>
        private void AddInternal()
        {
            // Guid.Empty is the value CreateOrUpdate treats as add mode.
            CreateOrUpdate(Guid.Empty);
        }

        /// <summary>
        /// При сохранении в ViewModel
        /// </summary>
        private void ScheduleEditViewModel_AfterSave(clSchedule current)
        {
            // An existing entry is matched with Equals, and if one is found the saved object takes
            // its slot.
            clSchedule foundSchedule = Schedules.FirstOrDefault(sc => sc.Equals(current));
            // загружаем все интервалы
            current.LoadProperties();

            // A new schedule goes to the end of the list. An edited one, for example at index 2,
            // is removed and the saved object is inserted back at index 2, so the list order stays
            // the same.
            if (foundSchedule == null)
            {
                Schedules.Add(current);
            }
            else
            {
                int indexOf = Schedules.IndexOf(foundSchedule);
                Schedules.RemoveAt(indexOf);
                Schedules.Insert(indexOf, current);
            }

            // The setter already raises OnSelectedChangedSchedule and re-initializes the period
            // and week views, and the lines after it do both again for the saved object.
            SelectedSchedule = current;
            
            //обновляем у всех View
            _selectedChangedScheduleEvent?.Invoke(this, new SelectedChangedScheduleEventArgs(current));

            // дни со всеми интервалами
            AllDaysRaisePropertyChanged();
        }

        /// <summary>
        /// Создать или обновить
        /// </summary>
        void CreateOrUpdate(Guid guid)
        {

            // A fresh edit view model is built for every dialog and disposed at the end of this
            // method.
            var scheduleEditViewModel = new ScheduleEditViewModel();
            // Guid.Empty selects add mode and any other value edits that schedule; the edit title
            // reads SelectedSchedule.Name, so edit mode needs a selected schedule.
            if (guid == Guid.Empty)
            {
                scheduleEditViewModel.Title = Resources.ScheduleEditViewModel_HeaderWindowAdd; // Title 
                scheduleEditViewModel.Add();
            }
            else
            {
                scheduleEditViewModel.Title = string.Format(Resources.ScheduleEditViewModel_HeaderWindowEdit, SelectedSchedule.Name); // Title
                scheduleEditViewModel.Edit(guid);
            }

            // The result is checked as soon as the handlers return, so a saved schedule is only
            // picked up if a subscriber runs the dialog to completion before returning.
            _showScheduleAddEditWindowEvent?.Invoke(this, new ScheduleAddEditDialogShowEventArgs(scheduleEditViewModel));

            // Only a schedule with IsSavedOK set is merged; otherwise the list is left unchanged.
            if (scheduleEditViewModel.Schedule != null && scheduleEditViewModel.Schedule.IsSavedOK)
            {
                this.ScheduleEditViewModel_AfterSave(scheduleEditViewModel.Schedule);
            }

            scheduleEditViewModel.Dispose();
            scheduleEditViewModel = null;
        }

        /// <summary>
        /// Редактировать
        /// </summary>
        private void EditInternal()
        {
            // Relies on CanEditInternal having checked that SelectedSchedule is set.
            CreateOrUpdate(SelectedSchedule.Guid);
        }

        /// <summary>
        /// Редактировать доступно, если выбран не постоянный расписание
        /// </summary>
        /// <returns></returns>
        private bool CanEditInternal()
        {
            // Permanent schedules cannot be edited, and with nothing selected the command stays
            // disabled.
            return SelectedSchedule != null && !SelectedSchedule.IsPermanent;
        }

        /// <summary>
        /// Можно ли удалить
        /// </summary>
        private bool CanDeleteInternal()
        {
            // Needs at least one highlighted row and no permanent schedule among the highlighted
            // rows.
            return SelectedSchedules != null && SelectedSchedules.Count > 0 && CheckPermanentSchedule();
        }

        /// <summary>
        /// Удалить
        /// </summary>
        private void DeleteInternal()
        {
            // Deletion runs in two passes: the first asks for confirmation and collects schedules,
            // and the second marks them deleted and saves them.
            bool isScheduleUsed = false;
            var notPermanentSchedules = new System.Collections.Generic.List<clSchedule>();

            foreach (var s in SelectedSchedules.Cast<clSchedule>())
            {
                clSchedule selectedSchedule = s;
                // Null entries, permanent schedules and rows no longer in Schedules are skipped
                // without asking.
                if (selectedSchedule == null || selectedSchedule.IsPermanent || !Schedules.Contains(selectedSchedule)) 
                    continue;

                // A schedule that is in use is not offered for deletion, but it sets a flag that
                // blocks the whole batch.
                if (IsScheduleUsedInSystem(selectedSchedule)) 
                    isScheduleUsed = true;
                else
                {
                    // обработка окна спроса подтверждение
                    DialogResultForm resultConfirm = MessageBoxTask.RunTask(string.Format(Resources.SchedulesListControlVm_DeleteQuestion, selectedSchedule.Name),
                        true);

                    if (resultConfirm == DialogResultForm.Ok)
                        notPermanentSchedules.Add(selectedSchedule);
                }
            }

            // If any selected schedule is in use, nothing is deleted, not even schedules already
            // confirmed; with A in use and B confirmed, only the not-deleted message appears.
            if (isScheduleUsed)
            {
                MessageBoxTask.RunTask(Resources.SchedulesListControlVm_ScheduleNotDeleted, false);
            }
            else
            {
                // Walks the local list built in the first pass, so removing items from Schedules
                // does not affect this iteration.
                foreach (var s in notPermanentSchedules)
                {
                    clSchedule selectedSchedule = s;

                    try
                    {
                        // Each schedule is marked deleted, saved, then removed from the list. If a
                        // step throws, the error text is shown and the loop moves on, and the
                        // remaining steps for that schedule are not done.
                        selectedSchedule.SetDeleted();
                        selectedSchedule.Save();
                        Schedules.Remove(selectedSchedule);
                    }
                    catch (Exception e)
                    {
                        MessageBoxTask.RunTask(e.Message, false);
                        continue;
                    }

                    // Reached only after a successful delete; clearing the selection
                    // re-initializes the dependent views through the setter, and the next call
                    // does so again.
                    SelectedSchedule = null;
                    AllDaysRaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Проверка выделенных элементов является ли постоянным расписанием
        /// </summary>
        private bool CheckPermanentSchedule()
        {
            // Returns true for a null list. Items that are not clSchedule count as acceptable, so
            // only an actual permanent schedule makes the result false.
            return SelectedSchedules == null || SelectedSchedules.Cast<object>().Select(val => val as clSchedule).All(schedule => schedule == null || !schedule.IsPermanent);
        }

        /// <summary>
        /// Проверка, используется ли расписание
        /// </summary>
        private bool IsScheduleUsedInSystem(clSchedule schedule)
        {
            // A schedule counts as in use when a rule references it or a channel is linked to it.
            return schedule.IsScheduleUsedInRules() || schedule.HasChannelsIdsForScheduleId();
        }

        private void AllDaysRaisePropertyChanged()
        {
            // Both view models are resolved from IoCServiceViewModels on every call rather than
            // stored.
            ISchedulePeriodsControlVm schedulePeriodsControlVm = IoCServiceViewModels.Instance.Get<ISchedulePeriodsControlVm>();
            IScheduleWatchControlVm scheduleWatchControlVm = IoCServiceViewModels.Instance.Get<IScheduleWatchControlVm>();

            // The period view receives SelectedSchedule, null included. The week view is only
            // asked to Refresh, so it redraws whatever schedule it was last initialized with.
            schedulePeriodsControlVm.Initialization(SelectedSchedule);
            scheduleWatchControlVm.Refresh();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Расписания
        /// </summary>
        public ObservableCollection<clSchedule> Schedules { get; private set; }

        /// <summary>
        /// Выбранный расписание
        /// </summary>
        public clSchedule SelectedSchedule
        {
            get { return _selectedSchedule; }
            set
            {
                _selectedSchedule = value;

                // Listeners see a fixed order: the property notification first, then the dependent
                // views re-initialized, then OnSelectedChangedSchedule with the new value.
                RaisePropertyChanged("SelectedSchedule");
                AllDaysRaisePropertyChanged();
                _selectedChangedScheduleEvent?.Invoke(this, new SelectedChangedScheduleEventArgs(value));
            }
        }

        /// <summary>
        /// Выделенные строки таблицы
        /// </summary>
        public IList SelectedSchedules
        {
            get { return _selectedSchedules; }
            set
            {
                // The raw list is stored even when it is null; only a non-null list can change the
                // single selection.
                _selectedSchedules = value;

                if (value != null)
                {
                    // выбирать той строки, которая пришло в первом,
                    foreach (var schedule in value.Cast<object>().Where(o => o is clSchedule).Cast<clSchedule>().Where(schedule => schedule.Guid != Guid.Empty))
                    {
                        // The first clSchedule with a non-empty Guid becomes SelectedSchedule; for
                        // rows [new row with Guid.Empty, A, B] that is A. The comparison avoids
                        // re-running the setter's side effects, and the break stops after the
                        // first match.
                        if (schedule != SelectedSchedule)
                            SelectedSchedule = schedule;
                        break; 
                    }
                }

                RaisePropertyChanged("SelectedSchedules");
            }
        }
        #endregion

        #region Глобальные команды
        /// <summary>
        /// Добавить
        /// </summary>
        public DelegateCommand AddCommand
        {
            // Each command is created on first access and cached, so the view always binds the
            // same instance.
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal, CanAddInternal)); }
        }
        /// <summary>
        /// Изменить
        /// </summary>
        public DelegateCommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new DelegateCommand(EditInternal, CanEditInternal)); }
        }
        /// <summary>
        /// Удалить
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteInternal, CanDeleteInternal)); }
        }
        #endregion

        /// <summary>
        /// Инициализация формы
        /// </summary>
        public void Initialization()
        {
            // Reloads into the existing collection and selects the first entry; an empty result
            // sets SelectedSchedule to null, which still re-initializes the dependent views.
            Schedules.Clear();
            foreach (var schedule in clSchedule.GetAll())
            {
                Schedules.Add(schedule);
            }
            SelectedSchedule = Schedules.FirstOrDefault();
        }

        /// <summary>
        /// Событие переключение расписания
        /// </summary>
        public event EventHandler<SelectedChangedScheduleEventArgs> OnSelectedChangedSchedule
        {
            add { _selectedChangedScheduleEvent += value; }
            remove { _selectedChangedScheduleEvent -= value; }
        }
    }
}
