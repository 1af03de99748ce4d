namespace GARVOLIX.ViewModels.Configs.ConfigSchedules
{
    using System;
    using System.Linq.Expressions;
    using System.Linq;

    using DevExpress.Xpf.Mvvm;
    using GARVOLIX.MarshalObjects.Marshal.Schedule;
    using GARVOLIX.MarshalObjects.Validator.Schedule;
    using GARVOLIX.Client.Schedule;
    using GARVOLIX.ViewModels.ConfigSchedules;
    using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;
    using GARVOLIX.ViewModels.Configs.ConfigSchedules.Interfaces;
    using GARVOLIX.ViewModels.Utilities;

    using IScheduleWatchControlVm = ViewModels.ConfigSchedules.Interfaces.IScheduleWatchControlVm;
    using ISchedulePeriodsControlVm = ViewModels.ConfigSchedules.Interfaces.ISchedulePeriodsControlVm;
    using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;

    /// <summary>
    /// Модель предсталения для окна создания/редактирования графика работы.
    /// </summary>
    public class ScheduleEditViewModel : EditEntityModelBase<clSchedule>, IDisposable, IScheduleEditViewModel
    {
        /// <summary>
        /// Key that Validate reacts to and that CanSaveInternal passes in. It must match the Name
        /// property so binding validation reaches the name rules.
        /// </summary>
        private const string propertyName = "Name";

        /// <summary>
        /// Заголовок окна.
        /// </summary>
        private string _title;

        /// <summary>
        /// Имя графика работы.
        /// </summary>
        private string _name;

        /// <summary>
        /// График работы.
        /// </summary>
        private clSchedule _current;

        /// <summary>
        /// Событие возникает после сохранения графика работы.
        /// </summary>
        public event EventHandler OnApply;

        /// <summary>
        /// Команда сохранения графика работы.
        /// </summary>
        private DelegateCommand _saveCommand;

        /// <summary>
        /// Возвращает или задает модель предсталения визуального редактора периодов отображения графика работы.
        /// </summary>
        public IScheduleWatchControlVm ScheduleWatchControlVm { get; private set; }

        /// <summary>
        /// Возвращает или задает модель предсталения управления настройками временного графика.
        /// </summary>
        public ISchedulePeriodsControlVm SchedulePeriodsControlVm { get; private set; }

        /// <summary>
        /// Валидатор
        /// </summary>
        private ScheduleValidator scheduleValidator = new ScheduleValidator();

        /// <summary>
        /// На редактирование ли
        /// </summary>
        public bool IsInEditMode { get { return true; } }

        #region public

        /// <summary>
        /// Инициализирует новый экземпляр класса ScheduleEditViewModel.
        /// </summary>
        public ScheduleEditViewModel()
        {
            // Both child view models are created before any schedule exists. They receive data
            // only in InitData, after Add or Edit has set _current.
            ScheduleWatchControlVm = new ScheduleWatchControlVm();
            SchedulePeriodsControlVm = new SchedulePeriodsControlVm(new ScheduleDayIntervalsControlVm { IsInEditMode = IsInEditMode });
            SchedulePeriodsControlVm.IsInEditMode = IsInEditMode;
            SchedulePeriodsControlVm.OnScheduleDayChanged += this.SchedulePeriodsControlVm_OnScheduleDayChanged;
        }

        /// <summary>
        /// Обработка события OnScheduleDayChanged у ScheduleDayIntervalsControlVm
        /// </summary>
        /// <param name="sender">source</param>
        /// <param name="e">Аргументы события</param>
        private void SchedulePeriodsControlVm_OnScheduleDayChanged(object sender, ScheduleDayChangedEventArgs e)
        {
            // AllDays redraws every day. Otherwise only the changed day type is refreshed.
            if (e.AllDays)
            {
                ScheduleWatchControlVm.Refresh();
            }
            else
            {
                ScheduleWatchControlVm.Refresh(e.DayType);
            }
        }

        /// <summary>
        /// Обновляет признак изменения графика и уведомляет об изменении имени.
        /// </summary>
        private void RaiseNameChanged()
        {
            // _current must be set before Name is assigned. An existing schedule with a differing
            // name is marked edited. A name equal to the stored one clears the edited mark, for
            // new schedules too. A new schedule is not marked edited, because IsCreated already
            // makes it savable.
            if (this._name != this._current.Name)
            {
                if (!this._current.IsCreated)
                {
                    this._current.SetEdited();
                }
            }
            else
            {
                this._current.ResetEdited();
            }

            this.RaisePropertyChanged(() => this.Name);
        }

        /// <summary>
        /// Проверяет доступность сохранения.
        /// </summary>
        /// <returns>True, если сохранение доступно, иначе - false.</returns>
        private bool CanSaveInternal()
        {
            // Saving needs a loaded schedule, a valid and unique name, and at least one pending
            // change. That change can be on the schedule, any day, any interval of a day, or any
            // holiday date. A new schedule qualifies through IsCreated.
            return _current != null
                && string.IsNullOrEmpty(Validate(propertyName))
                && (_current.IsEdited
                        || _current.IsCreated
                        || _current.DailySchedules.Any(ds => ds.IsCreated || ds.IsEdited || ds.IsDeleted || ds.Intervals.Any(inter => inter.IsCreated || inter.IsEdited || inter.IsDeleted))
                        || _current.HolidayDates.Any(ds => ds.IsCreated || ds.IsEdited || ds.IsDeleted));
        }

        /// <summary>
        /// Выполняет сохранение.
        /// </summary>
        private void SaveInternal()
        {
            // The name reaches the entity only at save time. Until then it lives in _name.
            _current.Name = this.Name;

            // An existing schedule is marked edited even when only its days or holidays changed.
            if (!_current.IsCreated)
            {
                _current.SetEdited();
            }

            _current.Save();

            // Only day states are reset here. Intervals and holiday dates are left as they are by
            // this method.
            foreach (var item in _current.DailySchedules)
            {
                item.SetSavedOK();
            }

            // Listeners are notified only after the save and the day-state reset have completed.
            if (OnApply != null)
            {
                OnApply(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Выполняет инициализацию моделей представлений.
        /// </summary>
        private void InitData()
        {
            ScheduleWatchControlVm.Initialization(_current);
            SchedulePeriodsControlVm.Initialization(_current);
        }

        /// <summary>
        /// Выполняет добавление нового графика.
        /// </summary>
        public void Add()
        {
            // A new schedule gets a fresh Guid and IsCreated, so CanSaveInternal allows it once
            // the name is valid.
            _current = new clSchedule
            {
                Guid = Guid.NewGuid(),
                IsCreated = true,
                IsEdited = false,
            };

            // One daily schedule per MarshalDayType value, each marked created, so a new schedule
            // starts with every day type present.
            foreach (var type in Enum.GetValues(typeof(MarshalDayType)))
            {
                var ds = new clDailySchedule()
                {
                    Guid = Guid.NewGuid(),
                    DayType = (int)type,
                };

                ds.SetCreated();

                _current.DailySchedules.Add(ds);
            }

            InitData();
        }

        /// <summary>
        /// Выполняет редактирование графика.
        /// </summary>
        /// <param name="guid">Guid графика.</param>
        public void Edit(Guid guid)
        {
            // _current is assigned before Name because RaiseNameChanged reads _current. Since the
            // name equals the stored one, the edited mark is reset on load.
            _current = clSchedule.GetByGuid(guid);
            this.Name = _current.Name;

            InitData();
        }

        /// <summary>
        /// Возвращает или задает команду сохранения.
        /// </summary>
        public DelegateCommand SaveCommand
        {
            get
            {
                return _saveCommand ??
                       (_saveCommand = new DelegateCommand(this.SaveInternal, this.CanSaveInternal, true));
            }
        }

        /// <summary>
        /// Возвращает или задает команду закрытия окна.
        /// </summary>
        public DelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// Возвращает или задает заголовок окна.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value))
                {
                    return;
                }

                _title = value;
                this.RaisePropertyChanged(() => this.Title);
            }
        }

        /// <summary>
        /// Возвращает или задает имя графика работы.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Null is stored as an empty string, so comparisons and validation never see null.
                _name = value ?? "";
                this.RaiseNameChanged();
            }
        }

        /// <summary>
        /// Gets the schedule. It's bad idea to give access to Business Layer class from ViewModel.
        /// </summary>
        public clSchedule Schedule
        {
            get { return _current; }
        }

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Drops the references only. Name, Validate and the commands read _current, so the
            // instance is not usable afterwards.
            this.ScheduleWatchControlVm = null;
            this.SchedulePeriodsControlVm = null;
            this._current = null;
        }

        #endregion

        /// <summary>
        /// Выполняет валидацию.
        /// </summary>
        /// <param name="property">Имя свойтсва для валидации.</param>
        /// <returns>Сообщение об ошибке или null.</returns>
        protected override string Validate(string property)
        {
            if (property == propertyName)
            {
                // Uniqueness is checked against every other schedule, with the edited one excluded
                // by Guid. Keeping its own name on edit is therefore not a conflict.
                var schedules = clSchedule.GetAll();
                var expression = schedules.Where(x => x.Guid != _current.Guid);
                var listExpression = expression.Select(schedule => schedule.Name).ToList();
                // Format rules come first, and the uniqueness check runs only when the name itself
                // passes. Only one message is ever returned.
                return string.IsNullOrEmpty(GetError(scheduleValidator.ValidateName(Name))) ? GetError(scheduleValidator.ValidateExistName(Name, listExpression)) : GetError(scheduleValidator.ValidateName(Name));
            }

            return string.Empty;
        }
    }
}
