/*
 * Lists alarm rules in an editable grid and lets the user add, edit, delete, save and copy the
 * timer mode between rules. Every reload goes through Initialization, which cancels the previous
 * load and fills Source on a background task under a lock, so only one load writes to Source at a
 * time. Add and edit open a wizard through OnAlarmRuleWizardWindowShow and reload when it returns
 * Ok; delete saves each removal and then reloads. A subscription made in the constructor feeds
 * events to ConsumeEvent, which reloads on relevant deletions and keeps the shared schedule list
 * current. Dispose ends the subscription and cancels any pending load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.Client.Schedule;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules
{
    public class AlarmRulesVm : GridViewModelBase<IAlarmRuleVm>, IAlarmRulesVm, ITabHeader, IEventConsumer, IDisposable
    {
        /// <summary>
        /// The same collection instance is handed to every AlarmRuleVm built in Initialization, and
        /// ScheduleChangedExecute adds, removes or refreshes entries in place rather than replacing
        /// it.
        /// </summary>
        private readonly ObservableCollection<clSchedule> _schedules = new ObservableCollection<clSchedule>();
        private readonly EventSubscription _eventProducer;

        public AlarmRulesVm()
        {
            // Subscribing here means events can arrive before the first Initialization, while
            // Source is still empty.
            _eventProducer = EventProducer.Instance.Subscribe(this);

            _schedules.AddRange(clSchedule.GetAll());  
        }

        /// <summary>
        /// Replaced on every load; Cancel cancels, disposes and nulls it.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// The most recent load; ReloadAll chains its reselection onto it.
        /// </summary>
        private System.Threading.Tasks.Task _loadTask;
        /// <summary>
        /// Held for the whole body of a load, so a second load waits until the first has finished
        /// with Source.
        /// </summary>
        private readonly object _loadLock = new object();

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    // Raised from the loading task's thread, since Initialization sets this from
                    // inside the background task.
                    RaisePropertyChanged(() => IsLoading);
                }
            }
        }

        /// <summary>
        /// Each call cancels any load still running and starts a new one, so the newest load is the
        /// one that gets to fill Source. Loads run one at a time, and one cancelled before its turn
        /// leaves Source as it is.
        /// </summary>
        public void Initialization()
        {
            // The previous load is cancelled before the new token exists, so only the newest load
            // has a live token.
            Cancel();
            _tokenSource = new CancellationTokenSource();
            var cancellationToken = _tokenSource.Token;
            // Passing the token to StartNew lets a load cancelled before it is scheduled skip
            // running entirely.
            _loadTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Monitor.Enter(_loadLock);
                try
                {
                    // Checked after the lock is taken, so a load superseded while it waited
                    // returns without clearing Source.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    IsLoading = true;
                    // Source is cleared and filled from the worker thread, not the caller's.
                    Source.Clear();
                    foreach (var alarmRule in Client.Alarm.clAlarmRule.GetAll())
                    {
                        // A load stopped here leaves Source partly filled; the load that replaced
                        // it clears it again before filling.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        Source.Add(new AlarmRuleVm(alarmRule, _schedules));
                    }
                }
                finally
                {
                    // This runs on cancel and on exception too, so IsLoading never stays true
                    // after the task ends, and the next load gets its turn.
                    IsLoading = false;
                    Monitor.Exit(_loadLock);
                }
            }, cancellationToken);
        }



        #region Commands

        /// <summary>
        /// Each command is created on first access and then reused, so bindings and CanExecute
        /// checks always see the same instance.
        /// </summary>
        private DelegateCommand _addCommand;
        public DelegateCommand AddCommand
        {
            get
            {
                return _addCommand ?? (_addCommand = new DelegateCommand(() => AddRule(),
                                                                         true));
            }
        }

        private DelegateCommand _editCommand;
        public DelegateCommand EditCommand
        {
            get
            {
                return _editCommand ?? (_editCommand =
                        new DelegateCommand(() => EditRule(), CanEdit, true)
                    );
            }
        }

        private DelegateCommand _deleteCommand;
        public DelegateCommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand =
                        new DelegateCommand(() => DeleteRule(), CanDelete, true)
                    );
            }
        }

        private AsyncProgressCommand _saveCommand;
        public AsyncProgressCommand SaveCommand
        {
            get
            {
                // Save runs through an AsyncProgressCommand, which receives the progress Save
                // reports.
                return _saveCommand ?? (_saveCommand =
                        new AsyncProgressCommand(() => Save(), CanSave)
                    );
            }
        }

        private DelegateCommand _copySomeCommand;
        public DelegateCommand CopySomeCommand
        {
            get
            {
                return _copySomeCommand ?? (_copySomeCommand =
                        new DelegateCommand(() => CopySome(), CanCopySome, true)
                    );
            }
        }

        private DelegateCommand _copyAllCommand;
        public DelegateCommand CopyAllCommand
        {
            get
            {
                return _copyAllCommand ?? (_copyAllCommand =
                        new DelegateCommand(() => CopyAll(), CanCopyAll, true)
                    );
            }
        }


        /// <summary>
        /// CreateOrUpdate reads the wizard's DialogResult as soon as handlers return, so a handler
        /// is expected to show the window and return only after it closes.
        /// </summary>
        public event EventHandler<AlarmRuleWizardWindowShowEventArgs> OnAlarmRuleWizardWindowShow;

        public string Header
        {
            get { return Resources.AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Rule; }
        }

        private void AddRule()
        {
            // Guid.Empty is the value CreateOrUpdate takes as add mode.
            CreateOrUpdate(Guid.Empty);
        }

        private bool CanEdit()
        {
            // Editing needs exactly one selected row, because the wizard edits a single rule by
            // its AlarmGuid.
            return (SelectedItem != null) && (SelectedItems.Count == 1);
        }

        private void EditRule()
        {
            if (SelectedItem == null)
            {
                return;
            }
            CreateOrUpdate(SelectedItem.AlarmGuid);
        }

        private bool CanDelete()
        {
            return (SelectedItems != null) && (SelectedItems.Count > 0);
        }

        private void DeleteRule()
        {
            if ((SelectedItems == null) || (SelectedItems.Count == 0))
            {
                return;
            }

            // With 3 rows selected the prompt uses DeleteSomeEntries with the count 3; with 1 it
            // names SelectedItem.
            var caption = SelectedItems.Count > 1
                              ? String.Format(Resources.DeleteSomeEntries, SelectedItems.Count)
                              : String.Format(Resources.AlarmRulesVm_DeleteAlarmRuleConfirm, SelectedItem.Name);

            if (MessageBoxTask.RunTask(caption, true) == DialogResultForm.Cancel)
            {
                return;
            }

            // The selection is copied first, so removing rows from Source inside the loop does not
            // disturb its enumeration.
            foreach (var alarmVm in SelectedItems.ToArray())
            {
                var alarmRule = alarmVm.GetAlarmRule();
                // Each rule has its edited flag cleared and its deleted flag set before Save, then
                // its row is removed from the grid at once.
                alarmRule.ResetEdited();
                alarmRule.SetDeleted();
                alarmRule.Save();
                Source.Remove(alarmVm);
            }
            // Reloads the list from the stored rules after the deletions are saved.
            Initialization();
        }


        private bool CanSave()
        {
            // Tests a copy of Source, so Save is enabled only while at least one row has unsaved
            // changes.
            return Source.ToList().Any(s => s.IsEdited);
        }

        private void Save()
        {
            var items = Source.Where(s => s.IsEdited);
            // The total is counted first for the progress range; with 4 edited rows this reports
            // the range 4, then positions 0, 1, 2 and 3 as each row is saved.
            _saveCommand.ExecutingProgress(0, items.Count());
            var i = 0;
            foreach (var vm in Source.Where(s => s.IsEdited))
            {
                var alarmRule = vm.GetAlarmRule();
                alarmRule.SetEdited();
                alarmRule.Save();
                // Refreshes the row from the rule just saved.
                vm.Reload();
                _saveCommand.ExecutingProgress(i, 0);
                i++;
            }
        }

        private bool CanCopySome()
        {
            return (SelectedItem != null) && (SelectedItems.Count == 1);
        }

        /// <summary>
        /// Copies the selected rule's mode to each row in FilterItems, the selected row included,
        /// where it sets the same values again.
        /// </summary>
        internal void CopySome()
        {
            if (SelectedItem == null)
            {
                return;
            }
            foreach (var vm in FilterItems)
            {
                CopyAlarmRuleMode(SelectedItem, vm);
            }
        }

        private bool CanCopyAll()
        {
            return (SelectedItem != null) && (SelectedItems.Count == 1);
        }

        /// <summary>
        /// Unlike CopySome, this reaches every row in Source whatever the grid shows.
        /// </summary>
        private void CopyAll()
        {
            if (SelectedItem == null)
            {
                return;
            }
            foreach (var vm in Source)
            {
                CopyAlarmRuleMode(SelectedItem, vm);
            }
        }

        /// <summary>
        /// Копирует настройки режима таймера правил
        /// </summary>
        /// <param name="sourceAlarmRule">Правило из которого копируются настройки</param>
        /// <param name="targetAlarmRule">Правило в которое копируются настройки</param>
        private void CopyAlarmRuleMode(IAlarmRuleVm sourceAlarmRule, IAlarmRuleVm targetAlarmRule)
        {
            // Rows that do not allow a mode change are left untouched.
            if (!targetAlarmRule.CanChangeAlarmRuleMode)
            {
                return;
            }
            // Mode is set before SelectedSchedule, and the schedule is the same object, from the
            // shared list, as the source row's.
            targetAlarmRule.AlarmRuleModeVm.Mode = sourceAlarmRule.AlarmRuleModeVm.Mode;
            targetAlarmRule.AlarmRuleModeVm.SelectedSchedule = sourceAlarmRule.AlarmRuleModeVm.SelectedSchedule;
        }


        private void CreateOrUpdate(Guid guid)
        {
            var windowVm = IoCServiceViewModels.Instance.Get<IAlarmRuleWizardWindowVm>();
            if (guid == Guid.Empty)
            {

                windowVm.AlarmRuleWizardVm.Add();
            }
            else
            {
                windowVm.AlarmRuleWizardVm.Edit(guid);
            }

            if (OnAlarmRuleWizardWindowShow != null)
            {
                OnAlarmRuleWizardWindowShow(this,
                                            new AlarmRuleWizardWindowShowEventArgs(windowVm));
            }
            
            // Any result other than Ok, including a window never shown, leaves the list as it is;
            // Ok reloads the whole list.
            if (windowVm.AlarmRuleWizardVm.DialogResult != DialogResultForm.Ok)
            {
                return;
            }

            Initialization();
        }
        #endregion

        private IEnumerable<clTemplate> GetTemplates()
        {
            // Flattens the templates of every loaded rule into one sequence.
            return Source.SelectMany(rule => rule.GetAlarmRule().Templates);
        }

        private IEnumerable<T> GetTemplatesSources<T>() where T : clTriggerSourceBase
        {
            // Keeps only trigger sources of type T, so the surveillance check sees just
            // clTriggerSurvSource entries.
            var sources = GetTemplates().SelectMany(template => template.Triggers)
                .Select(tr => tr.Source).OfType<T>();
            return sources;
        }

        /// <summary>
        /// The previously selected rule is looked up again by AlarmGuid, because Initialization
        /// replaces every row object; the load runs in the background, so the lookup waits for it.
        /// </summary>
        private void ReloadAll()
        {
            var oldRule = SelectedItem;
            Initialization();
            if (oldRule != null)
            {
                // The continuation runs once the load task ends, cancelled or not, and selects
                // whatever row in Source then has the old AlarmGuid, or nothing.
                _loadTask.ContinueWith(t => SelectedItem = Source.FirstOrDefault(vm => vm.AlarmGuid == oldRule.AlarmGuid));
            }
        }

        private void Cancel()
        {
            // The token source is nulled after disposal, so calling Cancel again, as Dispose may,
            // does nothing.
            if ((_tokenSource != null) && (!_tokenSource.IsCancellationRequested))
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = null;
            }
        }

        #region IEventConsumer

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Each Consume call handles only events of its own type, so one event reaches at most
            // the matching handler.
            eventData.Consume<SurveillanceChanged>(SurveillanceChangedExecute);
            eventData.Consume<ConfigClientEvent>(ConfigClientChangedExecute);
            eventData.Consume<ScheduleChanged>(ScheduleChangedExecute, false);
        }

        private void ConfigClientChangedExecute(ConfigClientEvent configClientEvent)
        {
            // Only a deleted client configuration triggers a reload; other changes to it are
            // ignored.
            if (configClientEvent.ConfigClient.IsDeleted)
            {
                ReloadAll();
            }

        }

        private void SurveillanceChangedExecute(SurveillanceChanged eventData)
        {
            if (eventData.Surveillance.IsDeleted)
            {
                var guid = eventData.Surveillance.Guid;
                // Reloads only when a loaded rule has a trigger on the deleted surveillance grid.
                if (GetTemplatesSources<clTriggerSurvSource>().Any(source => source.SurvGrid.Guid == guid))
                {
                    ReloadAll();
                }
            }
        }

        private void ScheduleChangedExecute(ScheduleChanged eventData)
        {
            var mSchedule = eventData.Schedule;

            if (mSchedule.IsDeleted)
            {
                // The schedule is removed from the shared list first, and the list reloads only if
                // some row currently has it selected.
                var schedule = _schedules.FirstOrDefault(sch => sch.Guid == mSchedule.Guid);
                if (schedule != null)
                {
                    _schedules.Remove(schedule);
                    if (Source.Any(rule => rule.AlarmRuleModeVm.SelectedSchedule.Equals(schedule)))
                    {
                        ReloadAll();
                    }
                }
            }
            else if (mSchedule.IsCreated)
            {
                // A new schedule is appended to the shared list that every row holds.
                _schedules.Add(new clSchedule(mSchedule));
            }
            else if (mSchedule.IsEdited)
            {
                var schedule = _schedules.FirstOrDefault(sch => sch.Guid == mSchedule.Guid);
                if (schedule != null)
                {
                    // Updated in place, so rows already holding this schedule object see its new
                    // properties.
                    schedule.LoadProperties();
                }
            }
        }

        #endregion

        public void Dispose()
        {
            // The subscription ends before the load is cancelled, so no event can start a new load
            // afterwards.
            _eventProducer.Dispose();
            Cancel();
        }
    }
}
