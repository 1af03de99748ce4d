/*
 * Edits one schedule interval's start and stop times for the view. The times live only in the
 * wrapped clScheduleInterval. Each setter clamps the value, marks the interval edited and raises
 * OnScheduleIntervalChanged when the value differs, and notifies both time properties.
 * IDataErrorInfo lets the view show the validator's first error next to either time field.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Validator.Schedule;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;

namespace GARVOLIX.ViewModels.ConfigSchedules
{
    /// <summary>
    ///     Модель представления (ViewModel) контрола для настройки расписания данного дня недели
    /// </summary>
    public class ScheduleIntervalVm : ViewModelBase, IScheduleIntervalVm, IDataErrorInfo
    {
        private readonly clScheduleInterval _interval;
        private TimeSpan _defaultValue;

        public event EventHandler<ScheduleIntervalChangedEventArgs> OnScheduleIntervalChanged;

        public ScheduleIntervalVm(clScheduleInterval interval)
        {
            _interval = interval;
            // Assigning the interval's own times back re-applies the clamp without marking the
            // interval edited, since each value equals what was already stored.
            StopTime = interval.StopTime;
            StartTime = interval.StartTime;

            DefaultValue = TimeSpan.Zero;
        }

        public clScheduleInterval Interval
        {
            get
            {
                return _interval;
            }
        }

        public TimeSpan StartTime
        {
            get
            {
                return _interval.StartTime;
            }
            set
            {
                TimeSpan previous = _interval.StartTime;
                // Values of 24 hours or more are stored as 23:59:59; e.g. setting 1.00:00:00
                // stores 23:59:59.
                _interval.StartTime = (value.TotalHours >= 24)
                    ? new TimeSpan(23, 59, 59)
                    : value;

                if (previous != value)
                {
                    _interval.SetEdited();
                    RaiseScheduleIntervalChanged();
                }
                RaisePropertiesChanged("StartTime");
                RaisePropertiesChanged("StopTime");
            }
        }

        public TimeSpan StopTime
        {
            get
            {
                return _interval.StopTime;
            }
            set
            {
                TimeSpan previous = _interval.StopTime;
                // Stop is capped one second lower than start, at 23:59:58, so setting 24:00 here
                // stores 23:59:58.
                _interval.StopTime = (value.TotalHours >= 24)
                    ? new TimeSpan(23, 59, 58)
                    : value;

                if (previous != value)
                {
                    _interval.SetEdited();
                    RaiseScheduleIntervalChanged();
                }
                // Both properties are notified because the error for either column depends on the
                // pair, so the view re-validates the other field too.
                RaisePropertiesChanged("StopTime");
                RaisePropertiesChanged("StartTime");
            }
        }

        public TimeSpan DefaultValue { get => _defaultValue; private set => _defaultValue = value; }

        protected virtual void RaiseScheduleIntervalChanged()
        {
			// The delegate is copied to a local so the null check and the call use the same
			// subscriber list.
			EventHandler<ScheduleIntervalChangedEventArgs> handler = OnScheduleIntervalChanged;

			if (handler != null)
            {
                handler(this, new ScheduleIntervalChangedEventArgs(_interval));
            }
        }

        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "StartTime":
                    case "StopTime":
                        // Both columns get the same period check; any other column returns null,
                        // meaning no error.
                        return ValidatePeriod(StartTime, StopTime);
                }
                return null;
            }
        }

        public string Error { get;  private set; }

		public string ValidatePeriod(TimeSpan startTime, TimeSpan stopTime)
		{
			var result = ScheduleIntervalValidator.ValidatePeriod(StartTime, StopTime);
			if (!result.Succeeded)
			{
				return result.Errors.FirstOrDefault();
			}

			return string.Empty;
		}
    }
}
