using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy;
using GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.FinishEventsStrategy;
using GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.OnNewEventsStrategy;
using GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.ProcessingEventStrategy;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Alarm;

namespace GARVOLIX.ViewModels.AlarmWindow
{
    /// <summary>
    /// The alarm window: alarm events from the server open their channels in the window's cells
    /// (one processing strategy per alarm type), and the window is shown, minimized or closed as the
    /// settings' strategies for new and for finished events decide.
    /// </summary>
    public class AlarmWindowVm : ViewModelBase, IAlarmWindowVm, IEventConsumer, IDisposable
    {
        private readonly object _lock = new object();
        private readonly EventSubscription _eventProducer;
        private readonly List<AlarmEventVm> _alarmEvents = new List<AlarmEventVm>();
        private readonly ObservableCollection<IAlarmRuleEventVm> _rulesVms = new ObservableCollection<IAlarmRuleEventVm>();
        private readonly Dictionary<MarshalAlarmEventType, IProcessingEventStrategy> _processingStrategies;

        private OnNewEventsStrategyContext _onNewEventsContext;
        private FinishEventsStrategyContext _finishEventsContext;
        private AlarmWindowStatusOnNewEvents _statusOnNewEvents = AlarmWindowStatusOnNewEvents.Show;
        private clWindowProperties _windowProperties;

        private bool _isShow;
        private bool _isOpenHandle;
        private double _left;
        private double _top;
        private double _width;
        private double _height;
        private WindowState _windowState = WindowState.Normal;
        private Visibility _visibility = Visibility.Collapsed;

        public AlarmWindowVm(IAlarmWindowSettings alarmWindowSettings, ISurveillanceAlarmVm surveillanceVm)
        {
            AlarmWindowSettings = alarmWindowSettings;
            SurveillanceVm = surveillanceVm;
            SurveillanceVm.AlarmWindowVm = this;

            _processingStrategies = new Dictionary<MarshalAlarmEventType, IProcessingEventStrategy>
                {
                    { MarshalAlarmEventType.Detection, new ProcessingMotionDetectEventStrategy(_alarmEvents, surveillanceVm, TimedCloseCallback) },
                    { MarshalAlarmEventType.Input, new ProcessingAlarmInputEventStrategy(_alarmEvents, surveillanceVm, TimedCloseCallback) },
                    { MarshalAlarmEventType.External, new ProcessingExternalClientEventStrategy(_alarmEvents, surveillanceVm) }
                };

            CreateStrategies();
            _eventProducer = EventProducer.Instance.Subscribe(this);
        }

        #region Properties

        public IAlarmWindowSettings AlarmWindowSettings { get; private set; }

        public ISurveillanceAlarmVm SurveillanceVm { get; private set; }

        public string Title
        {
            get { return Resources.AlarmWindowVm_AlarmWindow; }
        }

        public bool IsShow
        {
            get { return _isShow; }
            set
            {
                _isShow = value;
                RaisePropertyChanged(() => IsShow);
            }
        }

        public bool IsOpenHandle
        {
            get { return _isOpenHandle; }
            set
            {
                _isOpenHandle = value;
                RaisePropertyChanged(() => IsOpenHandle);
            }
        }

        /// <summary>
        /// True while new events show the window at once (status Show); the other statuses hold it back.
        /// </summary>
        public bool IsShowWindowOnNewEvent
        {
            get { return _statusOnNewEvents == AlarmWindowStatusOnNewEvents.Show; }
        }

        public ObservableCollection<IAlarmRuleEventVm> RulesVms
        {
            get { return _rulesVms; }
        }

        public double Left
        {
            get { return _left; }
            set
            {
                _left = value;
                RaisePropertyChanged(() => Left);
            }
        }

        public double Top
        {
            get { return _top; }
            set
            {
                _top = value;
                RaisePropertyChanged(() => Top);
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged(() => Width);
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged(() => Height);
            }
        }

        public WindowState WindowState
        {
            get { return _windowState; }
            set
            {
                _windowState = value;
                RaisePropertyChanged(() => WindowState);
            }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                RaisePropertyChanged(() => Visibility);
            }
        }

        #endregion

        #region Events

        public event EventHandler<AlarmWindowActionEventArgs> NewMessage;

        public event AlarmWindowActionEventHandler OnActionEvent;

        #endregion

        #region Methods

        /// <summary>
        /// Prepares the cells and the strategies from the current settings. Opened by the user the
        /// window is shown; opened by an alarm (isOpenAuto) the new-events strategy decides.
        /// Returns whether the window is shown.
        /// </summary>
        public bool InitWindow(bool isOpenAuto)
        {
            CreateStrategies();
            SurveillanceVm.Initialization(AlarmWindowSettings.CellsCount);

            if (isOpenAuto)
            {
                _onNewEventsContext.Start(_windowProperties);
            }
            else
            {
                ApplyAction(new AlarmWindowActionEventArgs(AlarmWindowState.Show, _windowProperties));
            }

            return IsShow;
        }

        public void ResetSurveillanceVm()
        {
            lock (_lock)
            {
                _alarmEvents.Clear();
            }
            SurveillanceVm.Clear();
        }

        public void UpdateWindowProperties(clWindowProperties properties)
        {
            if (properties == null)
            {
                return;
            }

            _windowProperties = properties;
            // A window that was never placed keeps the view's own size.
            if (properties.Width > 0 && properties.Height > 0)
            {
                Left = properties.Left;
                Top = properties.Top;
                Width = properties.Width;
                Height = properties.Height;
            }
        }

        /// <summary>
        /// The cell's finished events leave the window's list; with isDelete the cell is closed too.
        /// </summary>
        public void SetShownEvent(ISurveillanceAlarmCellController cell, bool isDelete = false)
        {
            if (cell == null)
            {
                return;
            }

            lock (_lock)
            {
                foreach (var alarmEvent in cell.RelatedEventsCollection.Where(ev => !ev.IsActive).ToList())
                {
                    _alarmEvents.Remove(alarmEvent);
                }
            }

            if (isDelete)
            {
                DispatcherHelper.CheckInvokeOnUI(() => SurveillanceVm.RemoveCell(cell), false);
            }
        }

        public void ConsumeEvent(EventDataBase eventData)
        {
            eventData.Consume<AlarmEvent>(ConsumeAlarmEvent);
        }

        /// <summary>
        /// An alarm turning on opens its channels and goes to the new-events strategy, at the
        /// workplaces and for the users its trigger names (the end carries no parameters); when the
        /// last active alarm turns off, the finished-events strategy takes over.
        /// </summary>
        private void ConsumeAlarmEvent(AlarmEvent eventData)
        {
            if (eventData.AlarmRule == null || eventData.IsActive && !MainWindowViewModel.IsForThisWorkplace(eventData.Parameter))
            {
                return;
            }

            var rule = new clAlarmRule(eventData.AlarmRule);
            IProcessingEventStrategy strategy;
            if (!_processingStrategies.TryGetValue(rule.Type, out strategy))
            {
                return;
            }

            // The strategy locks for itself and waits for the cells on the UI thread, so no lock of
            // this window is held around it.
            strategy.ProcessAlarmEvent(rule, eventData.Date, eventData.IsActive);
            bool hasActive;
            lock (_lock)
            {
                hasActive = _alarmEvents.Any(ev => ev.IsActive);
            }

            if (eventData.Parameter != null)
            {
                var windowProperties = _windowProperties ?? new clWindowProperties();
                windowProperties.MonitorNumber = eventData.Parameter.Monitor;
                _windowProperties = windowProperties;
            }

            if (eventData.IsActive)
            {
                DispatcherHelper.CheckInvokeOnUI(() => UpdateRuleEvent(rule, eventData.Date), false);

                _finishEventsContext.Stop();
                var handler = NewMessage;
                if (handler != null)
                {
                    handler(this, new AlarmWindowActionEventArgs(null, _windowProperties));
                }
                _onNewEventsContext.ReceiveEvent(_windowProperties);
            }
            else if (!hasActive)
            {
                _finishEventsContext.Start(_windowProperties);
            }
        }

        private void UpdateRuleEvent(clAlarmRule rule, DateTime date)
        {
            var ruleVm = RulesVms.FirstOrDefault(r => r.AlarmRule.Guid == rule.Guid);
            if (ruleVm == null)
            {
                RulesVms.Add(new AlarmRuleEventVm(rule, date));
            }
            else
            {
                ruleVm.LastStartTime = date;
            }
        }

        /// <summary>
        /// With "close video on finish" a cell whose events have all ended closes after the set delay,
        /// unless a new event came to it meanwhile.
        /// </summary>
        private void TimedCloseCallback(ISurveillanceAlarmCellController cell, bool isActive)
        {
            if (isActive || !ClientParameters.AlarmWindowSettingsIsVideoCloseOnFinish)
            {
                return;
            }

            TimerDelayedAction timer = null;
            timer = new TimerDelayedAction(() =>
                {
                    timer.Stop();
                    if (cell.RelatedEventsCollection.All(ev => !ev.IsActive))
                    {
                        SetShownEvent(cell, true);
                    }
                }, ClientParameters.AlarmWindowSettingsSecondVideoCloseOnFinish);
            timer.Start();
        }

        /// <summary>
        /// The strategies follow the stored settings: on new events Show, NotShow or NotShowByTime;
        /// on finished events ShowAlways, Minimized or Closed after their delays.
        /// </summary>
        private void CreateStrategies()
        {
            AlarmWindowStatusOnNewEvents statusOnNew;
            if (!Enum.TryParse(ClientParameters.AlarmWindowSettingsStatusOnNewEvents, out statusOnNew))
            {
                statusOnNew = AlarmWindowStatusOnNewEvents.Show;
            }
            SetOnNewEventsStrategy(statusOnNew);

            AlarmWindowStatusFinishEvents statusFinish;
            if (!Enum.TryParse(ClientParameters.AlarmWindowSettingsStatusFinishEvents, out statusFinish))
            {
                statusFinish = AlarmWindowStatusFinishEvents.ShowAlways;
            }

            IFinishEventsStrategy finishStrategy;
            switch (statusFinish)
            {
                case AlarmWindowStatusFinishEvents.Minimized:
                    finishStrategy = new FinishEventsMinimizedStrategy(ClientParameters.AlarmWindowSettingsSecondFinishEvents);
                    break;
                case AlarmWindowStatusFinishEvents.Closed:
                    finishStrategy = new FinishEventsClosedStrategy(ClientParameters.AlarmWindowSettingsSecondFinishEvents);
                    break;
                default:
                    finishStrategy = new FinishEventsShowStrategy();
                    break;
            }

            if (_finishEventsContext != null)
            {
                _finishEventsContext.Stop();
                _finishEventsContext.OnActionEvent -= Context_OnActionEvent;
            }
            _finishEventsContext = new FinishEventsStrategyContext(finishStrategy);
            _finishEventsContext.OnActionEvent += Context_OnActionEvent;
        }

        private void SetOnNewEventsStrategy(AlarmWindowStatusOnNewEvents status)
        {
            IOnNewEventsStrategy strategy;
            switch (status)
            {
                case AlarmWindowStatusOnNewEvents.NotShow:
                    strategy = new OnNewEventsNotShowStrategy();
                    break;
                case AlarmWindowStatusOnNewEvents.NotShowByTime:
                    strategy = new OnNewEventsNotShowByTimeStrategy(ClientParameters.AlarmWindowSettingsSecondOnNewEvents);
                    break;
                default:
                    strategy = new OnNewEventsShowStrategy();
                    break;
            }

            if (_onNewEventsContext != null)
            {
                _onNewEventsContext.Stop();
                _onNewEventsContext.OnActionEvent -= Context_OnActionEvent;
            }
            _statusOnNewEvents = status;
            _onNewEventsContext = new OnNewEventsStrategyContext(strategy);
            _onNewEventsContext.OnActionEvent += Context_OnActionEvent;
            RaisePropertyChanged(() => IsShowWindowOnNewEvent);
        }

        private void Context_OnActionEvent(object sender, AlarmWindowActionEventArgs e)
        {
            DispatcherHelper.CheckInvokeOnUI(() => ApplyAction(e), false);
        }

        /// <summary>
        /// Carries out a strategy's decision: a switch to another new-events strategy (NotShowByTime
        /// hands over to Show when its time is up), the window state and the window's place.
        /// </summary>
        private void ApplyAction(AlarmWindowActionEventArgs e)
        {
            if (e.IsSetNextStrategy)
            {
                AlarmWindowStatusOnNewEvents next;
                if (Enum.TryParse(e.SetToStrategy, out next))
                {
                    SetOnNewEventsStrategy(next);
                    _onNewEventsContext.ReceiveEvent(e.WindowProperties);
                }
            }

            UpdateWindowProperties(e.WindowProperties);

            if (e.WindowState.HasValue)
            {
                switch (e.WindowState.Value)
                {
                    case AlarmWindowState.Show:
                        IsShow = true;
                        Visibility = Visibility.Visible;
                        if (WindowState == WindowState.Minimized)
                        {
                            WindowState = WindowState.Normal;
                        }
                        break;
                    case AlarmWindowState.Maximized:
                        IsShow = true;
                        Visibility = Visibility.Visible;
                        WindowState = WindowState.Maximized;
                        break;
                    case AlarmWindowState.Minimized:
                        WindowState = WindowState.Minimized;
                        break;
                    case AlarmWindowState.Close:
                        IsShow = false;
                        Visibility = Visibility.Collapsed;
                        break;
                }
            }

            var handler = OnActionEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void Dispose()
        {
            _eventProducer.Dispose();
            _onNewEventsContext.Stop();
            _finishEventsContext.Stop();
        }

        #endregion
    }
}
