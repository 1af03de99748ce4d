/*
 * Drives the system log screen. Initialization loads the settings and server list, then sets
 * default dates and builds the event-type filter tree for the selected server. Picking another
 * server rebuilds that tree and clears the results. The search command reads the selected server,
 * the two optional filters and the record limit, then refills SearchResults with what clSystemLogs
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.SystemLog.Helpers;
using GARVOLIX.ViewModels.SystemLog.Interfaces;

namespace GARVOLIX.ViewModels.SystemLog
{
    /// <summary>
    /// System log's view model: searches the log of the server chosen in the server list, limited by
    /// dates and by the event types checked in the filter tree when those filters are on.
    /// </summary>
    public class SystemLogVm : ViewModelBase, ISystemLogVm
    {
        #region fields

        /// <summary>
        /// Readonly, so views bound to SearchResults keep the same collection instance; searches
        /// and server changes only clear and refill it.
        /// </summary>
        private readonly ObservableCollection<clSystemLogView> _searchResults = new ObservableCollection<clSystemLogView>();

        /// <summary>
        /// Localized column headings in display order: date, time, user, event type, subtype, name,
        /// message, device, channel.
        /// </summary>
        private readonly string[] _fieldNames =
            {
                Resources.SystemLogVm_date,
                Resources.SystemLogVm_Time,
                Resources.SystemLogVm_User,
                Resources.SystemLogVm_EventType,
                Resources.SystemLogVm_EventSubtype,
                Resources.SystemLogVm_EventName,
                Resources.SystemLogVm_EventMessage,
                Resources.SystemLogVm_Device,
                Resources.SystemLogVm_Channel
            };

        /// <summary>
        /// Stays empty until Initialization or a server change builds a tree for a selected server.
        /// </summary>
        private List<ICheckableItemVm> _filterTree = new List<ICheckableItemVm>();
        private DateTime _startDateTime;
        private DateTime _endDateTime;
        private bool _isDateTimeFilterEnabled;
        private bool _isFilterTreeEnabled;
        /// <summary>
        /// Created on first access of StartSearchCommand and reused afterwards.
        /// </summary>
        private DelegateCommand _startSearchCommand;

        #endregion fields

        #region constructor

        /// <summary>
        /// Only stores the collaborators and subscribes to server changes. Initialization must be
        /// called afterwards to load data and set the dates.
        /// </summary>
        public SystemLogVm(ISystemLogSettingVm systemLogSettingVm, IListServersControlVm listServersControlVm)
        {
            SystemLogSettingVm = systemLogSettingVm;
            ListServersControlVm = listServersControlVm;
            ListServersControlVm.OnSelectedServerChanged += ListServersControlVm_OnSelectedServerChanged;
        }

        /// <summary>
        /// Each server has its own event types, so the filter tree is rebuilt and old results cleared.
        /// </summary>
        private void ListServersControlVm_OnSelectedServerChanged(object sender, EventArgs e)
        {
            SearchResults.Clear();
            FilterTree = GetFilterTree(ListServersControlVm.SelectedServer);
        }

        #endregion constructor

        #region properties

        public ISystemLogSettingVm SystemLogSettingVm { get; private set; }

        public IListServersControlVm ListServersControlVm { get; private set; }

        public string Title
        {
            get { return Resources.SystemLogVm_SystemLog; }
        }

        public string[] FieldNames
        {
            get { return _fieldNames; }
        }

        public DateTime StartDateTime
        {
            get { return _startDateTime; }
            set
            {
                _startDateTime = value;
                RaisePropertyChanged(() => StartDateTime);
            }
        }

        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;
                RaisePropertyChanged(() => EndDateTime);
            }
        }

        public bool IsDateTimeFilterEnabled
        {
            get { return _isDateTimeFilterEnabled; }
            set
            {
                _isDateTimeFilterEnabled = value;
                RaisePropertyChanged(() => IsDateTimeFilterEnabled);
            }
        }

        public ObservableCollection<clSystemLogView> SearchResults
        {
            get { return _searchResults; }
        }

        public bool IsFilterTreeEnabled
        {
            get { return _isFilterTreeEnabled; }
            set
            {
                _isFilterTreeEnabled = value;
                RaisePropertyChanged(() => IsFilterTreeEnabled);
            }
        }

        public List<ICheckableItemVm> FilterTree
        {
            get { return _filterTree; }
            private set
            {
                _filterTree = value;
                RaisePropertyChanged(() => FilterTree);
            }
        }

        public DelegateCommand StartSearchCommand
        {
            get
            {
                // Built once and cached, so every binding gets the same command. It can run only
                // while a server is selected.
                return _startSearchCommand ??
                       (_startSearchCommand = new DelegateCommand(StartSearchInternal, () => ListServersControlVm.SelectedServer != null));
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Loads the settings and the servers and offers today, from midnight to now, as the dates.
        /// </summary>
        public void Initialization()
        {
            // The settings and the server list are initialized first, so that SelectedServer and
            // NumberRecords hold loaded values when used below.
            SystemLogSettingVm.Initialization();
            ListServersControlVm.Initialization();

            // Example: opened at 14:30, the range runs from today 00:00 to today 14:30.
            StartDateTime = DateTime.Today;
            EndDateTime = DateTime.Now;
            SearchResults.Clear();
            // Built for whatever server the list has selected after its initialization. No
            // selection yields an empty tree.
            FilterTree = GetFilterTree(ListServersControlVm.SelectedServer);
        }

        /// <summary>
        /// With the date filter off the whole log is asked for; with the type filter off (or nothing
        /// checked) the type list is empty, which the server reads as "every type". At most
        /// NumberRecords rows come back.
        /// </summary>
        private void StartSearchInternal()
        {
            clConfigServer server = ListServersControlVm.SelectedServer;
            // The command's can-execute check is not enforced on a direct call, so a missing
            // server is checked again here.
            if (server == null)
            {
                return;
            }

            // MinValue and MaxValue stand for no lower and no upper bound, so with the date filter
            // off every date falls inside the range.
            DateTime start = IsDateTimeFilterEnabled ? StartDateTime : DateTime.MinValue;
            DateTime end = IsDateTimeFilterEnabled ? EndDateTime : DateTime.MaxValue;
            List<Guid> types = IsFilterTreeEnabled
                                   ? FilterTreeHelper.GetSelectConcreteType(FilterTree)
                                   : new List<Guid>();

            // Old rows are cleared first, so results from a previous search never mix with the new
            // ones.
            SearchResults.Clear();
            // Rows are added one at a time, and each Add raises a collection change that bound
            // views see.
            foreach (clSystemLogView log in clSystemLogs.GetSystemLogs(server, start, end, types, SystemLogSettingVm.NumberRecords))
            {
                SearchResults.Add(log);
            }
        }

        private static List<ICheckableItemVm> GetFilterTree(clConfigServer server)
        {
            // A null server gets an empty list instead of a call to the helper, so the tree simply
            // shows nothing.
            return server == null ? new List<ICheckableItemVm>() : FilterTreeHelper.Get(server);
        }

        #endregion methods
    }
}
