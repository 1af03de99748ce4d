/*
 * Edits the alarm window settings as bindable properties that are loaded from ClientParameters and
 * written back to it. The constructor calls Initialize, which parses the two stored status strings
 * into enums and keeps them in the _prev fields. It loads the other values through the property
 * setters, so each one raises PropertyChanged. SaveCommand is enabled by CanSaveInternal only
 * while some persisted value differs from the stored one, and running it calls Save, which writes
 * each value back and then raises SaveEvent. Time is held and reset here but never loaded or
 * saved.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.AlarmWindow
{
    public class AlarmWindowSettingsVm : ViewModelBase, IAlarmWindowSettings
    {
        private int _cellsCount;
        private TimeSpan _time;

        private AlarmWindowStatusOnNewEvents _statusOnNewEvents;
        private AlarmWindowStatusFinishEvents _statusFinishEvents;

        /// <summary>
        /// Status values as parsed at the last Initialize; CanSaveInternal compares the status
        /// properties with these instead of parsing the stored strings again.
        /// </summary>
        private AlarmWindowStatusFinishEvents _prevStatusFinishEvents;
        private AlarmWindowStatusOnNewEvents _prevStatusOnNewEvents;

        public AlarmWindowSettingsVm()
        {
            Initialize();
        }

        public int CellsCount
        {
            get { return _cellsCount; }
            set
            {
                _cellsCount = value;
                RaisePropertyChanged(() => CellsCount);
            }
        }

        public AlarmWindowStatusFinishEvents StatusFinishEvents
        {
            get { return _statusFinishEvents; }
            set
            {
                _statusFinishEvents = value;
                RaisePropertyChanged(() => StatusFinishEvents);
            }
        }

        public AlarmWindowStatusOnNewEvents StatusOnNewEvents
        {
            get { return _statusOnNewEvents; }
            set
            {
                _statusOnNewEvents = value;
                RaisePropertyChanged(() => StatusOnNewEvents);
            }
        }


        private bool _isVideoCloseOnFinish;
        public bool IsVideoCloseOnFinish
        {
            get { return _isVideoCloseOnFinish; }
            set
            {
                _isVideoCloseOnFinish = value;
                RaisePropertyChanged(() => IsVideoCloseOnFinish);
            }
        }

        /// <summary>
        /// Backs SecondOnNewEvents below.
        /// </summary>
        private long _secondOnNewEvents;
        public long SecondFinishEvents
        {
            get { return _secondFinishEvents; }
            set 
            {
                _secondFinishEvents = value;
                RaisePropertyChanged(() => SecondFinishEvents);
            }
        }

        public long SecondOnNewEvents
        {
            get { return _secondOnNewEvents; }
            set
            {
                _secondOnNewEvents = value;
                RaisePropertyChanged(() => SecondOnNewEvents);
            }
        }
       
        
        /// <summary>
        /// Backs SecondFinishEvents above.
        /// </summary>
        private long _secondFinishEvents;
        public long SecondVideoCloseOnFinish
        {
            get { return _secondVideoCloseOnFinish; }
            set
            {
                _secondVideoCloseOnFinish = value;
                RaisePropertyChanged(() => SecondVideoCloseOnFinish);
            }
        }

        long _secondVideoCloseOnFinish;

        public TimeSpan Time
        {
            get { return _time; }
            set
            {
                _time = value;
                RaisePropertyChanged(() => Time);
            }
        }

        public void Initialize()
        {
            // Enum.Parse throws if the stored text is null or is not a member name of the enum, so
            // a bad stored status makes construction fail.
            _prevStatusFinishEvents = (AlarmWindowStatusFinishEvents)Enum.Parse(typeof(AlarmWindowStatusFinishEvents), ClientParameters.AlarmWindowSettingsStatusFinishEvents);
            _prevStatusOnNewEvents = (AlarmWindowStatusOnNewEvents)Enum.Parse(typeof (AlarmWindowStatusOnNewEvents), ClientParameters.AlarmWindowSettingsStatusOnNewEvents);
            CellsCount = ClientParameters.AlarmWindowSettingsCellsCount;
            StatusFinishEvents = _prevStatusFinishEvents;
            SecondFinishEvents = ClientParameters.AlarmWindowSettingsSecondFinishEvents;
            StatusOnNewEvents = _prevStatusOnNewEvents;
            SecondOnNewEvents = ClientParameters.AlarmWindowSettingsSecondOnNewEvents;
            IsVideoCloseOnFinish = ClientParameters.AlarmWindowSettingsIsVideoCloseOnFinish;
            SecondVideoCloseOnFinish = ClientParameters.AlarmWindowSettingsSecondVideoCloseOnFinish;
        }

        DelegateCommand _saveCommand;
        public DelegateCommand SaveCommand
        {
            // Created on first read and reused after that, with CanSaveInternal as the enable
            // check.
            get { return _saveCommand ?? (_saveCommand = new DelegateCommand(SaveInternal, CanSaveInternal, true)); }
        }

        bool CanSaveInternal()
        {
            // Returns true when any of the seven persisted values differs from its stored one: the
            // grouped six by negating their all-equal test, and SecondVideoCloseOnFinish by its
            // own inequality. Example: if only CellsCount moved from 4 to 6, the grouped test is
            // false and its negation true, so saving is enabled. Time is not compared.
            return !(CellsCount == ClientParameters.AlarmWindowSettingsCellsCount &&
                     StatusFinishEvents == _prevStatusFinishEvents &&
                     SecondFinishEvents == ClientParameters.AlarmWindowSettingsSecondFinishEvents &&
                     StatusOnNewEvents == _prevStatusOnNewEvents &&
                     SecondOnNewEvents == ClientParameters.AlarmWindowSettingsSecondOnNewEvents &&
                     IsVideoCloseOnFinish == ClientParameters.AlarmWindowSettingsIsVideoCloseOnFinish)
                   || !(SecondVideoCloseOnFinish == ClientParameters.AlarmWindowSettingsSecondVideoCloseOnFinish);
        }

        void SaveInternal()
        {
            // Uses the default isClose of true, so saving through the command also raises
            // SaveEvent.
            Save();
        }

        public void Save(bool isClose = true)
        {
            // The _prev fields are not refreshed here, so later status comparisons in
            // CanSaveInternal stay against the values read at the last Initialize.
            ClientParameters.SetAlarmWindowSettingsCellsCount(CellsCount);
            // Statuses are stored as enum member names, the form that Initialize parses back.
            ClientParameters.SetAlarmWindowSettingsStatusFinishEvents(StatusFinishEvents.ToString());
            // The long values are narrowed to int; in the default unchecked context a value above
            // int.MaxValue wraps to a different number.
            ClientParameters.SetAlarmWindowSettingsSecondFinishEvents((int)SecondFinishEvents);
            ClientParameters.SetAlarmWindowSettingsStatusOnNewEvents(StatusOnNewEvents.ToString());
            ClientParameters.SetAlarmWindowSettingsSecondOnNewEvents((int)SecondOnNewEvents);
            ClientParameters.SetAlarmWindowSettingsIsVideoCloseOnFinish(IsVideoCloseOnFinish);
            ClientParameters.SetAlarmWindowSettingsSecondVideoCloseOnFinish((int)SecondVideoCloseOnFinish);
            // With isClose false the values are stored, but no SaveEvent listener is notified.
            if (isClose && SaveEvent != null)
            {
                SaveEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Resets only the new-event reaction: show on every event, 10 seconds, zero Time; other settings
        /// and the stored values are left as they are.
        /// </summary>
        public void InitializationStatusOnNewEvents()
        {
            StatusOnNewEvents = AlarmWindowStatusOnNewEvents.Show;
            SecondOnNewEvents = 10;
            Time = TimeSpan.Zero;
        }

        public event EventHandler SaveEvent;
    }
}
