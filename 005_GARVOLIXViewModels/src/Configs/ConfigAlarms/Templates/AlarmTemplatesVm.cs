/*
 * Shows alarm templates in a tab. Initialization starts a cancellable background load that clears
 * Templates and adds a TemplateVm for each clTemplate.GetAll() entry, raising IsLoading around it.
 * Add and Edit resolve an IAlarmTemplateWindowVm, hand it to OnAlarmTemplateShow handlers and
 * merge an accepted result into the list; Delete removes the selected items. Events from
 * EventProducer call ReloadAll when a config client is deleted, or when a deleted surveillance
 * grid or removed device is referenced by a trigger source; the selection is restored by GUID
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.Records;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.Device;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    public class AlarmTemplatesVm : ViewModelBase,
        IAlarmTemplatesVm,
        ITabHeader,
        IEventConsumer,
        IDisposable
    {
        #region Fields

        /// <summary>
        /// Created in the constructor and disposed in Dispose, which ends delivery to ConsumeEvent.
        /// </summary>
        private readonly EventSubscription _eventProducer;
        /// <summary>
        /// Belongs to the newest load only; Cancel cancels, disposes and nulls it before a new one
        /// is made.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Filled from the background load task, not from the caller's thread.
        /// </summary>
        private readonly AsyncObservableCollection<ITemplateVm> _templates = new AsyncObservableCollection<ITemplateVm>();
        /// <summary>
        /// Kept so ReloadAll can attach its selection-restoring continuation to the load it just
        /// started.
        /// </summary>
        private System.Threading.Tasks.Task _loadTask;
        private bool _isLoading;
        private ITemplateVm _selectedTemplate;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _deleteCommand;

        #endregion

        #region Properties

        /// <summary>
        /// The multi-selection: Edit needs exactly one item in it, Delete processes every item.
        /// </summary>
        private ObservableCollection<ITemplateVm> _selectedItems = new ObservableCollection<ITemplateVm>();
        public ObservableCollection<ITemplateVm> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                _selectedItems = value;
            }
        }
        /// <summary>
        /// Показывает идёт ли загрузка элементов на текущий момент
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged("IsLoading");
                }
            }
        }
        
        public AsyncObservableCollection<ITemplateVm> Templates
        {
            get { return _templates; }
        }
        
        public ITemplateVm SelectedTemplate
        {
            get { return _selectedTemplate; }
            // The trigger grid is re-initialized on every assignment, even with the same value or
            // null.
            set
            {
                _selectedTemplate = value;
                TriggerGridViewVm.Initialization(value);
                RaisePropertyChanged("SelectedTemplate"); 
            }
        }

        public TriggerGridViewVm TriggerGridViewVm { get; private set; }

        #endregion

        #region Commands

        public DelegateCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal)); }
        }

        public DelegateCommand EditCommand
        {
            // Commands are created on first access and then reused.
            get { return _editCommand ?? (_editCommand = new DelegateCommand(EditInternal, CanEditInternal)); }
        }

        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteInternal, CanDeleteInternal)); }
        }
        
        #endregion
        
        #region .ctor

        public AlarmTemplatesVm()
        {
            // The subscription starts in the constructor, so events can trigger a reload before
            // Initialization has been called.
            _eventProducer = EventProducer.Instance.Subscribe(this);
            
            TriggerGridViewVm = new TriggerGridViewVm();
        }
        
        #endregion

        #region Interface members
        
        /// <summary>
        /// Returns once the load is started; Templates fills afterwards on a background task.
        /// </summary>
        public void Initialization()
        {
            InitializationInternal();
        }

        public event EventHandler<AlarmTemplateEventArgs> OnAlarmTemplateShow;

        public string Header
        {
            get { return Resources.AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Triggers; }
        }
        
        #endregion

        #region Methods

        #region Command methods

        private void AddInternal()
        {
            // Guid.Empty tells CreateOrUpdate to add a new template instead of editing one.
            CreateOrUpdate(Guid.Empty);
        }

        private bool CanEditInternal()
        {
            // Edit needs one selected template in both the single and the multi selection.
            return SelectedTemplate != null && SelectedItems.Count == 1;
        }

        private void EditInternal()
        {
            if (SelectedTemplate == null)
                return;

            CreateOrUpdate(SelectedTemplate.TemplateGuid);
        }

        private bool CanDeleteInternal()
        {
            return SelectedTemplate != null;
        }

        private void DeleteInternal()
        {
            if (SelectedItems.Count == 0)
                return;

            if (MessageBoxTask.RunTask(Resources.AlarmTemplatesVm_DeleteTemplateConfirm,
                    Resources.AlarmTemplatesVm_DeleteTemplateConfirmCaption, true) ==
                DialogResultForm.Cancel)
            {
                return;
            }

            // Iterates a copy, so changes to SelectedItems during the loop don't alter which items
            // are processed.
            List<ITemplateVm> list = new List<ITemplateVm>();
            list.AddRange(SelectedItems);
            
            foreach (var selectedTemplate in list)
            {
                // A null entry ends the whole loop; later items are not processed.
                if (selectedTemplate == null)
                    return;

                try
                {
                    var clTemplate = selectedTemplate.GetTemplate();

                    // Only a template whose IsCreated is false is marked deleted and saved; others
                    // are removed from the list alone.
                    if (!clTemplate.IsCreated)
                    {
                        ITemplateVm old = null;
                        // Takes the last list entry with the same Name; if none matches, Remove
                        // gets null.
                        foreach (var temp in Templates.Where(temp => selectedTemplate.Name.Equals(temp.Name)))
                            old = temp;

                        Templates.Remove(old);

                        if (clTemplate.Triggers.Count == 0)
                            clTemplate.Triggers.Add(new clTriggerRecordEvent());
                        clTemplate.SetDeleted();
                        clTemplate.Save();
                    }
                    Templates.Remove(selectedTemplate);
                }
                catch (Exception ex)
                {
                    MessageBoxTask.RunTask(ex.Message);
                }
            }
        }

        private void InitializationInternal()
        {
            // Cancels a load still running so two loads don't fill Templates at once.
            Cancel();

            _tokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = _tokenSource.Token;
            // The token is also given to StartNew, so a load cancelled before it starts never runs
            // its body.
            _loadTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    IsLoading = true;
                    
                    Templates.Clear();
                    
                    foreach (var clTemplate in clTemplate.GetAll())
                    {
                        // Checked before each item; a cancelled load stops and leaves the list
                        // partly filled.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        Templates.Add(new TemplateVm(clTemplate));
                    }
                }
                finally
                {
                    // Runs on cancellation and on exceptions too, so IsLoading doesn't stay true.
                    IsLoading = false;
                }
            }, cancellationToken);
        }

        private void Cancel()
        {
            // Skips an already cancelled source; afterwards _tokenSource is null until the next
            // load.
            if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = null;
            }
        }

        /// <summary>
        /// The load runs in the background, so the selection is restored once the list is refilled.
        /// </summary>
        private void ReloadAll()
        {
            // Captured first, because the load clears Templates and its items are replaced by new
            // TemplateVm instances.
            var oldTemplate = SelectedTemplate;
            InitializationInternal();
            // Taken from this load's source, so if a later reload cancels it the old selection is
            // not restored over the newer list.
            CancellationToken token = _tokenSource.Token;
            _loadTask.ContinueWith(t =>
            {
                if (token.IsCancellationRequested)
                    return;
                if (oldTemplate != null)
                {
                    // Matched by TemplateGuid since the instances are new; a template no longer
                    // listed gives null.
                    SelectedTemplate = Templates.FirstOrDefault(vm => vm.TemplateGuid == oldTemplate.TemplateGuid);
                }
                TriggerGridViewVm.Initialization(SelectedTemplate);
            });
        }

        #endregion

        private void CreateOrUpdate(Guid guid)
        {
            // Guid.Empty puts the window in add mode, any other GUID loads that template for
            // editing.
            var result = IoCServiceViewModels.Instance.Get<IAlarmTemplateWindowVm>();
            if (guid == Guid.Empty)
                result.AlarmTemplateVm.Add();
            else
                result.AlarmTemplateVm.Edit(guid);

            // DialogResult is read right after the handlers return, so the window must have been
            // closed by then.
            if (OnAlarmTemplateShow != null)
                OnAlarmTemplateShow(this, new AlarmTemplateEventArgs(result));

            if (result.AlarmTemplateVm.DialogResult != DialogResultForm.Ok)
                return;


            var answer = result.AlarmTemplateVm.GetResult();

            if (answer != null)
            {
                // In add mode an entry with the same Name is removed first; then a new
                // TemplateGuid appends the result, while a known one reloads the existing entry.
                var old = Templates.FirstOrDefault(tVm => tVm.Name == answer.Name);

                if (old != null && guid == Guid.Empty)
                    Templates.Remove(old);

                old = Templates.FirstOrDefault(tVm => tVm.TemplateGuid == answer.TemplateGuid);

                if (old == null)
                    Templates.Add(answer);
                else
                    old.Reload();
            }

            // Runs even when answer is null, which clears the selection.
            SelectedTemplate = answer;
        }

        private IEnumerable<T> GetTemplatesSources<T>() where T : clTriggerSourceBase
        {
            // Collects the sources of every trigger of every listed template, keeping only those
            // of type T.
            return Templates.SelectMany(template => template.TriggersVm.Select(tr => tr.GetTrigger().Source).OfType<T>());
        }

        #region IEventConsumer

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Registers one handler per event type with eventData.Consume.
            eventData.Consume<SurveillanceChanged>(SurveillanceChangedExecute);
            eventData.Consume<PerimeterChanged>(PerimeterChangedExecute);
            eventData.Consume<ConfigClientEvent>(ConfigClientChangedExecute);
        }

        private void ConfigClientChangedExecute(ConfigClientEvent configClientEvent)
        {
            // Any deleted config client reloads the list, whether or not a template refers to it.
            if (configClientEvent.ConfigClient.IsDeleted)
            {
                ReloadAll();
            }
        }

        private void SurveillanceChangedExecute(SurveillanceChanged eventData)
        {
            if (eventData.Surveillance.IsDeleted)
            {
                Guid guid = eventData.Surveillance.Guid;

                // Reloads only if a surveillance trigger source refers to the deleted grid's GUID.
                if (GetTemplatesSources<clTriggerSurvSource>().Any(source => source.SurvGrid.Guid == guid))
                {
                    ReloadAll();
                }
            }
        }

        private void PerimeterChangedExecute(PerimeterChanged eventData)
        {
            if (eventData.State == PerimeterState.Remove)
            {
                clDevice dev = new clDevice(eventData.Device);

                List<clChannel> channels = dev.Channels;

                // Reloads only if a channel trigger source uses a channel of the removed device,
                // compared with List.Contains.
                if (GetTemplatesSources<clTriggerChannelSource>().Any(source => channels.Contains(source.Channel)))
                {
                    ReloadAll();
                }
            }
        }

        #endregion //IEventConsumer

        public void Dispose()
        {
            // The subscription ends first, so no event can start a reload after the load is
            // cancelled.
            _eventProducer.Dispose();
            Cancel();
        }

        #endregion
    }
}
