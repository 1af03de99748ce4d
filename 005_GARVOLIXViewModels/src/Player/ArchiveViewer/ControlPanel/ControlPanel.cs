/*
 * Bindable playback control state: speed, frame interval, grid scheme, sync flag and a go-to date
 * and time, with each setter raising PropertyChanged. Playback actions are forwarded to the
 * archive viewer, which is fetched from the service container on first use. SetWorkInterval fills
 * the selectable dates and moves the go-to target to the interval start, so it should run before
 * GoToPosition. Scheme and sync changes also raise their own events.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel
{
    public class ControlPanel : IControlPanel
    {
        #region Fields

        private ObservableCollection<clGridScheme> _gridNameCollection;

        #endregion

        #region Private fields

        private clGridScheme _selectedGridScheme;
        private bool _synchEnabled;
        private double _speed;
        private TimeSpan _goToPositionTime;
        private DateTime _goToPositionDate;
        private ObservableCollection<DateTime> _possibleDates;
        private int _frameIntervalValue;
        /// <summary>
        /// Resolved lazily, so the container is queried on the first playback call rather than at
        /// construction, and the same instance is reused after that.
        /// </summary>
        readonly Lazy<IArchiveViewer> _archiveViewer = new Lazy<IArchiveViewer>(() => IoCServiceViewModels.Instance.Get<IArchiveViewer>());

        #endregion

        #region ctor
        public ControlPanel()
        {
            FrameIntervalValue = 1;
            Speed = 1.0;
        }


        #endregion

        #region Public properties

        public TimeSpan GoToPositionTime
        {
            get { return _goToPositionTime; }
            set
            {
                _goToPositionTime = value;
                OnPropertyChanged("GoToPositionTime");
            }
        }
        
        public DateTime GoToPositionDate
        {
            get { return _goToPositionDate; }
            set
            {
                _goToPositionDate = value;
                OnPropertyChanged("GoToPositionDate");
            }
        }

        public ObservableCollection<DateTime> PossibleDates
        {
            get { return _possibleDates; }
            set
            {
                _possibleDates = value;
                OnPropertyChanged("PossibleDates");
            }
        }

        public void Pause()
        {
            _archiveViewer.Value.Pause();
        }

        public void Play()
        {
            _archiveViewer.Value.Play();
        }

        /// <summary>
        /// Halves the displayed speed with no lower bound here, so 1.0 becomes 0.5 and then 0.25,
        /// and then notifies the viewer.
        /// </summary>
        public void DecreaseSpeed()
        {
            Speed = Speed / 2;
            _archiveViewer.Value.DecreaseSpeed();
        }

        /// <summary>
        /// Doubles the displayed speed, for example 1.0 to 2.0 to 4.0, with no upper bound applied
        /// here.
        /// </summary>
        public void IncreaseSpeed()
        {
            Speed = Speed * 2;
            _archiveViewer.Value.IncreaseSpeed();
        }

        public void ShowPreviousFrame()
        {
            _archiveViewer.Value.ShowPreviousFrame();
        }

        public void ShowNextFrame()
        {
            _archiveViewer.Value.ShowNextFrame();
        }

        /// <summary>
        /// Sends the joined date and time, so both fields must hold the target before this is
        /// called.
        /// </summary>
        public void GoToPosition()
        {
            _archiveViewer.Value.GoToPosition(GoToPositionDateTime);
        }

        public ObservableCollection<clGridScheme> GridSchemeCollection
        {
            get { return _gridNameCollection; }
            set
            {
                _gridNameCollection = value;
                OnPropertyChanged("GridSchemeCollection");
            }
        }

        public event EventHandler OnSelectedGridSchemeChanged;

        /// <summary>
        /// The dedicated event fires before PropertyChanged on every assignment, even when the same
        /// scheme is set again.
        /// </summary>
        public clGridScheme SelectedGridScheme
        {
            get { return _selectedGridScheme; }
            set
            {
                _selectedGridScheme = value;

                if (OnSelectedGridSchemeChanged != null)
                    OnSelectedGridSchemeChanged(this, System.EventArgs.Empty);

                OnPropertyChanged("SelectedGridScheme");
            }
        }

        public event EventHandler OnSynchEnabledChanged;

        public bool SynchEnabled
        {
            get { return _synchEnabled; }
            set
            {
                _synchEnabled = value;
                if (OnSynchEnabledChanged != null)
                    OnSynchEnabledChanged(this, System.EventArgs.Empty);

                OnPropertyChanged("SynchEnabled");
            }
        }

        public double Speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                OnPropertyChanged("Speed");
            }
        }

        public int FrameIntervalValue
        {
            get { return _frameIntervalValue; }
            set
            {
                _frameIntervalValue = value;
                OnPropertyChanged("FrameIntervalValue");
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Joins the date part with the time-of-day part, so a date at midnight plus 13:30 gives
        /// that day at 13:30. Setting it splits the value back, raising two PropertyChanged
        /// notifications, time first.
        /// </summary>
        public DateTime GoToPositionDateTime
        {
            get { return GoToPositionDate + GoToPositionTime; }
            set
            {
                var newDateTime = value;
                GoToPositionTime = newDateTime.TimeOfDay;
                GoToPositionDate = newDateTime.Date;
            }
        }

        /// <summary>
        /// Rebuilds PossibleDates in place when it exists, so bound views keep the same collection,
        /// and creates it only on the first call.
        /// </summary>
        public void SetWorkInterval(ITimeInterval workInterval)
        {
            if (PossibleDates == null)
            {
                PossibleDates = new ObservableCollection<DateTime>();
            }
            else
            {
                PossibleDates.Clear();
            }
            var start = workInterval.Start;
            var end = workInterval.End;
            // An interval that ends before it starts yields no dates, but the go-to position is
            // still moved to its start.
            if (end >= start)
            {
                    for (var date = start.Date; date <= end; date = date.AddDays(1))
                    {
                        // Keeps a day only if some of the interval lies after that day's midnight.
                        // Starting at 10:00 on day D and ending at 00:00 on day D+2 adds D and
                        // D+1, while D+2 is skipped because end minus its midnight is zero.
                        if (end - date > TimeSpan.Zero)
                        {
                            PossibleDates.Add(date.Date);
                        }
                    }
            }

            GoToPositionDateTime = start;
        }

        #endregion

        #region INotifyPropertyChanged members
        

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate first so a handler removed between the check and the call cannot
        /// cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion
    }
}
