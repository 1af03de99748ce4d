using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.ViewModels.SystemLog.Helpers;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.SystemLog
{
    /// <summary>
    /// Session log's view model
    /// </summary>
    public class SessionLogVm : ViewModelBase, ISessionLogVm, IEventConsumer, IDisposable
    {
        #region fields

        /// <summary>
        /// Observer for EventDispatcher
        /// </summary>
        private readonly EventSubscription _eventProducer;

        /// <summary>
        /// Logs
        /// </summary>
        private readonly ObservableCollection<clSystemLogView> _events =
            new ObservableCollection<clSystemLogView>();

        #endregion fields

        #region constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="systemLogSettingVm">System log setting's view model</param>
        public SessionLogVm(ISessionLogSettingVm systemLogSettingVm)
        {
            //Subscribe on EventsDispatcher
            _eventProducer =
                EventProducer.Instance.Subscribe(this);
            // It subscribes to pushed events before the settings exist. Events that arrive before
            // Initialization has run still read FilterTree and NumberRecords from the settings
            // object.
            SessionLogSettingVm = systemLogSettingVm;
            SessionLogSettingVm.OnApply += SessionLogSettingVm_OnApply;
        }

        private void SessionLogSettingVm_OnApply(object sender, EventArgs e)
        {
            // Apply reloads the settings and then refetches every log, so the new filter and limit
            // take effect.
            Initialization();
        }

        #endregion constructor

        #region Inittialization

        /// <summary>
        /// Initialize data
        /// </summary>
        public void InitializationData()
        {
            Events.Clear();
            var selectConcreateTypesGuid = FilterTreeHelper.GetSelectConcreteType(SessionLogSettingVm.FilterTree);
            // The limit is applied per server. With 3 servers and a limit of 1000, up to 3000 rows
            // can be loaded, while pushed events trim the list back to the limit.
            int maxCount = SessionLogSettingVm.NumberRecords;
            //Get logs
            foreach (clConfigServer server in clPerimeter.GetServers())
            {
                // Only logs from the start of this application run are fetched, so the view covers
                // the current session.
                List<clSystemLogView> logs = clSystemLogs.GetSystemLogs(server, ClientParameters.StartDateApplication,
                    DateTime.MaxValue, selectConcreateTypesGuid, maxCount);
                foreach (clSystemLogView log in logs)
                {
                    Events.Add(log);
                }
            }
        }

        #endregion Inittialization

        #region public properties

        /// <summary>
        /// Logs
        /// </summary>
        public ObservableCollection<clSystemLogView> Events
        {
            get { return _events; }
        }

        public ISessionLogSettingVm SessionLogSettingVm { get; private set; }

        #endregion public properties

        #region load data in thread

        /// <summary>
        /// Initialization view model
        /// </summary>
        public void Initialization()
        {
            SessionLogSettingVm.Initialization();
            InitializationData();
        }

        #endregion load data in thread

        #region ConsumeEvent

        /// <summary>
        /// Receive event from evets observer
        /// </summary>
        /// <param name="eventData">Event data</param>
        public void ConsumeEvent(EventDataBase eventData)
        {
            SessionLogExecute(eventData);
        }

        /// <summary>
        /// Event from server about log
        /// </summary>
        /// <param name="eventData">Event data</param>
        private void SessionLogExecute(EventDataBase eventData)
        {
            // The dispatcher delivers every event type, and anything that is not a SessionLog is
            // ignored.
            var eventdata = eventData as SessionLog;
            if (eventdata == null)
            {
                return;
            }
            // Only entries for the logged-in user are shown, with the login compared
            // case-insensitively. Pushed events pass the type filter from FilterTree as the loaded
            // logs do: no checked type (or no tree loaded yet) filters nothing, as on the server.
            var selectConcreateTypesGuid = SessionLogSettingVm.FilterTree == null
                ? new List<Guid>()
                : FilterTreeHelper.GetSelectConcreteType(SessionLogSettingVm.FilterTree);
            if (eventdata.Login.Equals(ContextDataHelper.GetClientLogin(), StringComparison.OrdinalIgnoreCase)
                && (selectConcreateTypesGuid.Count == 0 || selectConcreateTypesGuid.Contains(eventdata.SystemLog.EventConcreteTypeGuid)))
            {                
                var eventLogView = new clSystemLogView(eventdata.SystemLog);
                // The newest entry goes first. Removing the item at index NumberRecords drops only
                // one row, so the list stays at the limit only if it was within it beforehand.
                Events.Insert(0, eventLogView);
                if (Events.Count > SessionLogSettingVm.NumberRecords)
                {
                    Events.RemoveAt(SessionLogSettingVm.NumberRecords);
                }
            }
        }

        #endregion ConsumeEvent

        #region IDisposable Members

        public void Dispose()
        {
            // Ends the dispatcher subscription. The OnApply handler on the settings view model is
            // not detached.
            _eventProducer.Dispose();
        }

        #endregion IDisposable Members
    }
}
