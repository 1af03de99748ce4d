/*
 * Lets the user pick a group template type and template, lists the devices or channels the
 * template can go to with their last application, and applies the template to the selected rows
 * that are shown. Initialization loads the types. Choosing a type picks a template and rebuilds
 * the rows through RefreshRows. The view then reports its filtered rows through SaveVisibleRow,
 * and the selection counts, ApplyCommand and StopApplyCommand all work on that shown subset. The
 * view answers the events to show message boxes and template windows, and OnMessageBoxShow also
 * carries back the user's answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig
{
    /// <summary>
    /// Group settings tab: a group template is applied to many devices (or, for stream and codec
    /// templates, channels) at once. Each row shows the last application of the template type to
    /// its target.
    /// </summary>
    public class GroupConfigDevicesVm : ViewModelBase, IGroupConfigDevicesVm
    {
        /// <summary>
        /// Every row for the chosen type, rebuilt by RefreshRows; the view filters it and reports
        /// what it shows through SaveVisibleRow.
        /// </summary>
        private readonly AsyncObservableCollection<IGroupConfigItemVm> _groupConfigCollection = new AsyncObservableCollection<IGroupConfigItemVm>();
        private readonly AsyncObservableCollection<clGroupTemplateType> _templateTypes = new AsyncObservableCollection<clGroupTemplateType>();
        /// <summary>
        /// The shown subset of _groupConfigCollection. It is emptied on each rebuild until the view
        /// reports again, so meanwhile the counts, IsAllSelected and ApplyCommand see no rows.
        /// </summary>
        private List<IGroupConfigItemVm> _visibleRows = new List<IGroupConfigItemVm>();
        private clGroupTemplateType _selectedTemplateType;
        private clGroupTemplate _selectedTemplate;
        /// <summary>
        /// Cached count of the selected shown rows, kept current by CountSelected; IsAllSelected
        /// reads it instead of recounting.
        /// </summary>
        private int _allSelectedCount;
        private bool _applicationInProgress;
        private bool _isGettingSettings;
        /// <summary>
        /// Volatile because StopApplyCommand sets it while the ApplyInternal loop reads it before
        /// each row.
        /// </summary>
        private volatile bool _isStopRequested;

        /// <summary>
        /// Each command is created on first access and then reused, together with its can-execute
        /// condition.
        /// </summary>
        private DelegateCommand _rowCheckedCommand;
        private DelegateCommand _stopApplyCommand;
        private DelegateCommand<IGroupConfigItemVm> _getSettingsCommand;
        private AsyncProgressCommand _applyCommand;
        private DelegateCommand _createTemplate;
        private DelegateCommand _deleteTemplate;
        private DelegateCommand _editTemplate;

        public event EventHandler<TemplateWindowOpenEventArgs> OnShowSettings;
        public event EventHandler OnApplying;
        public event EventHandler OnApplyed;
        public event EventHandler<MessageBoxEventArgs> OnMessageBoxShow;
        public event EventHandler<TemplateWindowOpenEventArgs> OnCreateTemplate;

        public string Header
        {
            get { return Resources.ConfigDevicesTemplatesVm_Header; }
        }

        public AsyncObservableCollection<IGroupConfigItemVm> GroupConfigCollection
        {
            get { return _groupConfigCollection; }
        }

        public AsyncObservableCollection<clGroupTemplateType> TemplateTypes
        {
            get { return _templateTypes; }
        }

        /// <summary>
        /// Choosing a type picks its first template and rebuilds the rows for it.
        /// </summary>
        public clGroupTemplateType SelectedTemplateType
        {
            get { return _selectedTemplateType; }
            set
            {
                _selectedTemplateType = value;
                RaisePropertyChanged("SelectedTemplateType");
                // IsChannelConfig depends only on the type, so its change is announced along with
                // it.
                RaisePropertyChanged("IsChannelConfig");

                // A type with no templates leaves SelectedTemplate null, which disables applying,
                // editing, deleting and reading settings.
                SelectedTemplate = value != null ? value.Templates.FirstOrDefault() : null;
                RefreshRows();
            }
        }

        public clGroupTemplate SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                _selectedTemplate = value;
                RaisePropertyChanged("SelectedTemplate");
            }
        }

        /// <summary>
        /// Stream and codec templates are set per channel, the others per device.
        /// </summary>
        public bool IsChannelConfig
        {
            get
            {
                // A null type counts as device-level.
                return _selectedTemplateType != null &&
                       (_selectedTemplateType.Guid == ClientParameters.GroupConfig_StreamSettingsTypeGuid ||
                        _selectedTemplateType.Guid == ClientParameters.GroupConfig_CodecSettingsTypeGuid);
            }
        }

        public int AllCountGroupConfigsFromVisibleRow
        {
            get { return _visibleRows.Count; }
        }

        public int AllSelectedCountGroupConfigsFromVisibleRow
        {
            get { return _allSelectedCount; }
            set
            {
                _allSelectedCount = value;
                RaisePropertyChanged("AllSelectedCountGroupConfigsFromVisibleRow");
                RaisePropertyChanged("IsAllSelected");
            }
        }

        /// <summary>
        /// True when every shown row is selected, false when none is, null in between. Setting
        /// true or false selects or clears every shown row.
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                // Zero is checked first, so with no shown rows the box reads false, not true, even
                // though 0 equals 0.
                if (_allSelectedCount == 0)
                {
                    return false;
                }
                if (_allSelectedCount == _visibleRows.Count)
                {
                    return true;
                }
                return null;
            }
            set
            {
                // Null, the indeterminate state that a tri-state box can send, changes nothing.
                if (!value.HasValue)
                {
                    return;
                }

                foreach (var row in _visibleRows)
                {
                    row.IsSelected = value.Value;
                }
                // Recounting raises IsAllSelected again, so the box settles on its new state.
                CountSelected();
            }
        }

        public bool ApplicationInProgress
        {
            get { return _applicationInProgress; }
            private set
            {
                _applicationInProgress = value;
                RaisePropertyChanged("ApplicationInProgress");
            }
        }

        public bool IsGettingSettings
        {
            get { return _isGettingSettings; }
            private set
            {
                _isGettingSettings = value;
                RaisePropertyChanged("IsGettingSettings");
            }
        }

        #region Commands

        public DelegateCommand RowCheckedCommand
        {
            // Bound to each row's checkbox, so a row toggled in the view updates the cached count.
            get { return _rowCheckedCommand ?? (_rowCheckedCommand = new DelegateCommand(CountSelected)); }
        }

        public DelegateCommand StopApplyCommand
        {
            // Only raises the flag that ApplyInternal checks, and is enabled only while an
            // application runs.
            get { return _stopApplyCommand ?? (_stopApplyCommand = new DelegateCommand(() => _isStopRequested = true, () => ApplicationInProgress)); }
        }

        public DelegateCommand<IGroupConfigItemVm> GetSettingsCommand
        {
            // Disabled while any read is running, so only one device read is in flight at a time.
            get { return _getSettingsCommand ?? (_getSettingsCommand = new DelegateCommand<IGroupConfigItemVm>(GetSettingsInternal, item => item != null && SelectedTemplate != null && !IsGettingSettings)); }
        }

        public AsyncProgressCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new AsyncProgressCommand(ApplyInternal, CanApplyInternal)); }
        }

        public DelegateCommand CreateTemplate
        {
            get { return _createTemplate ?? (_createTemplate = new DelegateCommand(CreateTemplateInternal, () => SelectedTemplateType != null)); }
        }

        public DelegateCommand DeleteTemplate
        {
            get { return _deleteTemplate ?? (_deleteTemplate = new DelegateCommand(DeleteTemplateInternal, () => SelectedTemplate != null && !ApplicationInProgress)); }
        }

        public DelegateCommand EditTemplate
        {
            get { return _editTemplate ?? (_editTemplate = new DelegateCommand(EditTemplateInternal, () => SelectedTemplate != null && !ApplicationInProgress)); }
        }

        #endregion

        /// <summary>
        /// Loads the template types; the type chosen before stays chosen when it still exists.
        /// </summary>
        public void Initialization()
        {
            // Remembered by Guid, with Guid.Empty when nothing was chosen, because the list is
            // cleared and refilled from GetAll before the match.
            var selectedGuid = _selectedTemplateType != null ? _selectedTemplateType.Guid : Guid.Empty;

            _templateTypes.Clear();
            foreach (var templateType in clGroupTemplateType.GetAll())
            {
                _templateTypes.Add(templateType);
            }

            // Falls back to the first type. The setter always rebuilds the rows, even when the
            // same type is found again, so this call also refreshes the statuses.
            SelectedTemplateType = _templateTypes.FirstOrDefault(t => t.Guid == selectedGuid) ?? _templateTypes.FirstOrDefault();
        }

        /// <summary>
        /// The view hands over the rows it shows (after filtering); selection and application
        /// work on these.
        /// </summary>
        public void SaveVisibleRow(List<IGroupConfigItemVm> toChannels)
        {
            // Null becomes an empty list, so the counts read zero instead of failing.
            _visibleRows = toChannels ?? new List<IGroupConfigItemVm>();
            RaisePropertyChanged("AllCountGroupConfigsFromVisibleRow");
            CountSelected();
        }

        #region Private Methods

        private void CountSelected()
        {
            // Setting the property raises both the count and IsAllSelected.
            AllSelectedCountGroupConfigsFromVisibleRow = _visibleRows.Count(row => row.IsSelected);
        }

        /// <summary>
        /// One row per device of the configuration server's perimeter, or per channel for channel
        /// templates, with the last application read from the server.
        /// </summary>
        private void RefreshRows()
        {
            // The old rows and their selection are discarded together with the view's shown list.
            _groupConfigCollection.Clear();
            _visibleRows = new List<IGroupConfigItemVm>();

            if (_selectedTemplateType == null)
            {
                return;
            }

            var rows = new List<IGroupConfigItemVm>();
            // For a channel template each device adds all its channels, so a device without
            // channels adds none; otherwise each device gives one row.
            foreach (var device in clDevice.GetAllFromPerimeter(ClientParameters.ConfigurationServerId))
            {
                if (IsChannelConfig)
                {
                    rows.AddRange(device.Channels.Select(channel => (IGroupConfigItemVm)new GroupConfigChannelVm(channel)));
                }
                else
                {
                    rows.Add(new GroupConfigDeviceVm(device));
                }
            }

            // One request fetches the statuses of all targets for this type. The reply is keyed by
            // target Guid, and ToDictionary throws if it holds a target twice.
            var statuses = ProcessManager.GetGroupTemplatesFacade()
                .GetStatuses(_selectedTemplateType.Guid, rows.Select(row => row.TargetGuid).ToList())
                .ToDictionary(status => status.TargetGuid);

            foreach (var row in rows)
            {
                MarshalTemplateApplyStatusInfo status;
                // Targets with no status keep the row's defaults. FindTemplate gives null when the
                // recorded template is no longer in the type's list.
                if (statuses.TryGetValue(row.TargetGuid, out status))
                {
                    row.Time = status.LastApplicationDate;
                    row.Last = FindTemplate(status.LastApplyedTempalteGuid);
                    row.LastSuccess = FindTemplate(status.LastSuccessfulTemplateGuid);
                    row.LastStatus = status.LastStatus;
                    row.LastDescription = status.LastStatusDescription;
                }
                _groupConfigCollection.Add(row);
            }

            // The shown list is empty at this point, so the count drops to zero until
            // SaveVisibleRow.
            RaisePropertyChanged("AllCountGroupConfigsFromVisibleRow");
            CountSelected();
        }

        private clGroupTemplate FindTemplate(Guid templateGuid)
        {
            return _selectedTemplateType.Templates.FirstOrDefault(template => template.Guid == templateGuid);
        }

        private bool CanApplyInternal()
        {
            // ApplyInternal uses the same selected-row test, so a run always has at least one row
            // and the progress division never sees zero.
            return SelectedTemplate != null && !ApplicationInProgress && _visibleRows.Any(row => row.IsSelected);
        }

        /// <summary>
        /// Runs in the background: the template goes to each selected shown row in turn, each
        /// application recorded on the server as started and then done or failed. Stop ends the
        /// run before the next row.
        /// </summary>
        private void ApplyInternal()
        {
            // The template and rows are copied at the start, so changing the selection or the
            // template during the run does not change what is applied.
            var template = SelectedTemplate;
            var rows = _visibleRows.Where(row => row.IsSelected).ToList();

            // Cleared before the run, so a stop left over from an earlier run does not end this
            // one at once.
            _isStopRequested = false;
            ApplicationInProgress = true;
            if (OnApplying != null)
            {
                OnApplying(this, EventArgs.Empty);
            }

            try
            {
                var groupTemplatesFacade = ProcessManager.GetGroupTemplatesFacade();
                for (int i = 0; i < rows.Count && !_isStopRequested; i++)
                {
                    var row = rows[i];
                    // The server gets a status record first, and the Guid it returns is what
                    // StatusUpdate later closes.
                    var statusGuid = groupTemplatesFacade.StatusStart(row.TargetGuid, template.Guid);
                    row.LastStatus = ApplicationStatus.Started;

                    // Device rows send an empty channel list, and channel rows send their one
                    // channel number.
                    var channelNumbers = row.Channel != null ? new List<int> { row.Channel.Number } : new List<int>();
                    var result = ProcessManager.GetSettingsFacade(row.Server).SetSettings(row.Device.Guid, channelNumbers, template.Guid);
                    var results = result.ResultsCollection.ToList();
                    // A reply with no results counts as a failure with an empty description.
                    // Results of ok, failed "a" and failed "b" give Error with the description "a;
                    // b". When every result succeeds, the status is Done and null is sent to the
                    // server.
                    var isSuccess = results.Any() && results.All(r => r.IsSuccess);
                    var description = string.Join("; ", results.Where(r => !r.IsSuccess).Select(r => r.Message));

                    groupTemplatesFacade.StatusUpdate(statusGuid, isSuccess ? ApplicationStatus.Done : ApplicationStatus.Error, isSuccess ? null : description);

                    // Time comes from the client's local clock. LastSuccess changes only on
                    // success, so a failure keeps the earlier successful template.
                    row.Time = DateTime.Now;
                    row.Last = template;
                    if (isSuccess)
                    {
                        row.LastSuccess = template;
                    }
                    row.LastStatus = isSuccess ? ApplicationStatus.Done : ApplicationStatus.Error;
                    row.LastDescription = description;

                    // Whole-number percentage of rows done: with 3 rows it reads 33, 66, then 100.
                    ApplyCommand.ProgressValue = (i + 1) * 100 / rows.Count;
                }
            }
            finally
            {
                // An exception from any call ends the whole run and leaves the method, but this
                // block still clears the flag and raises OnApplyed first.
                ApplicationInProgress = false;
                if (OnApplyed != null)
                {
                    OnApplyed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Reads the row's current values of the template type from the device and shows them in a
        /// template window that only displays them.
        /// </summary>
        private void GetSettingsInternal(IGroupConfigItemVm item)
        {
            IsGettingSettings = true;
            item.IsGettingCurrentSettings = true;
            try
            {
                // Device rows ask with Guid.Empty as the channel.
                var channelGuid = item.Channel != null ? item.Channel.Guid : Guid.Empty;
                var settings = ProcessManager.GetSettingsFacade(item.Server).GetSettings(item.Device.Guid, channelGuid, SelectedTemplate.Guid);
                // A missing or empty reply shows a message and returns, and the finally block
                // still clears both busy flags.
                if (settings == null || settings.Settings == null || settings.Settings.Count == 0)
                {
                    RaiseMessageBox(Resources.GroupConfig_CannotReadSettings);
                    return;
                }

                // A new template of the current type, titled like the selected one, holds the
                // values read; settings the device did not return are left out.
                var template = new clGroupTemplate(_selectedTemplateType) { Title = SelectedTemplate.Title };
                template.Values = _selectedTemplateType.Settings
                    .Where(setting => settings.Settings.ContainsKey(setting.Abbrv))
                    .Select(setting => new clSettingValue(template, setting) { Value = settings.Settings[setting.Abbrv] })
                    .ToList();

                var viewVm = new GroupTemplateViewVm { TemplateTypes = _templateTypes.ToList() };
                viewVm.SetTemplate(template, false, false);

                if (OnShowSettings != null)
                {
                    OnShowSettings(this, new TemplateWindowOpenEventArgs(new GroupTemplateWindowVm(viewVm, template.Title, false)));
                }
            }
            catch (Exception e)
            {
                // Any failure while reading or building the window is shown as a message with the
                // exception text, and the exception goes no further.
                RaiseMessageBox(string.Format("{0} {1}", Resources.GroupConfig_ReadSettingsError, e.Message));
            }
            finally
            {
                item.IsGettingCurrentSettings = false;
                IsGettingSettings = false;
            }
        }

        private void CreateTemplateInternal()
        {
            var viewVm = new GroupTemplateViewVm { TemplateTypes = _templateTypes.ToList() };
            viewVm.Reset(SelectedTemplateType);
            ShowTemplateWindow(viewVm, Resources.GroupConfig_CreateTemplate);
        }

        private void EditTemplateInternal()
        {
            var viewVm = new GroupTemplateViewVm { TemplateTypes = _templateTypes.ToList() };
            viewVm.SetTemplate(SelectedTemplate, true, false);
            ShowTemplateWindow(viewVm, Resources.GroupConfig_EditTemplate);
        }

        /// <summary>
        /// The handler shows the window and returns once it is closed; a saved template becomes
        /// the selected one.
        /// </summary>
        private void ShowTemplateWindow(GroupTemplateViewVm viewVm, string title)
        {
            // The OnCreated handler captures the saved template. Created stays null when there is
            // no handler or the window closes without saving, and then nothing changes.
            clGroupTemplate created = null;
            viewVm.OnCreated += (sender, args) => created = viewVm.Template;

            if (OnCreateTemplate != null)
            {
                OnCreateTemplate(this, new TemplateWindowOpenEventArgs(new GroupTemplateWindowVm(viewVm, title, true)));
            }

            if (created != null)
            {
                SelectedTemplate = created;
                // Announcing the type again makes the view re-read it together with its templates.
                RaisePropertyChanged("SelectedTemplateType");
            }
        }

        /// <summary>
        /// Asks first; the template is deleted on the server and leaves its type's list.
        /// </summary>
        private void DeleteTemplateInternal()
        {
            var template = SelectedTemplate;
            var question = new MessageBoxEventArgs(string.Format(Resources.GroupConfigDevicesVm_DeleteTemplateConfirm, template.Title));
            if (OnMessageBoxShow != null)
            {
                OnMessageBoxShow(this, question);
            }
            // Anything but true cancels, including the null left when no handler answered.
            if (question.DialogResult != true)
            {
                return;
            }

            // The local list is pruned only after Save returns, so a Save that throws leaves the
            // list as it was.
            template.SetDeleted();
            template.Save();

            var templates = _selectedTemplateType.Templates;
            // Every entry with the template's Guid is removed. ToList copies the matches first,
            // because removing items from the list while enumerating it would throw.
            foreach (var removed in templates.Where(t => t.Guid == template.Guid).ToList())
            {
                templates.Remove(removed);
            }

            // Falls back to the type's first remaining template, or to null when none is left.
            SelectedTemplate = templates.FirstOrDefault();
        }

        private void RaiseMessageBox(string message)
        {
            if (OnMessageBoxShow != null)
            {
                OnMessageBoxShow(this, new MessageBoxEventArgs(message));
            }
        }

        #endregion
    }
}
