/*
 * Pairs an alarm rule with the time it last started, and raises a change notification whenever
 * either value is set.
 */
namespace GARVOLIX.ViewModels.AlarmWindow
{
    using System;
    using DevExpress.Xpf.Mvvm;
    using GARVOLIX.Client.Alarm;

    public class AlarmRuleEventVm : ViewModelBase, IAlarmRuleEventVm
    {
        private DateTime _lastStartTime;

        private clAlarmRule _alarmRule;

        public DateTime LastStartTime
        {
            get { return _lastStartTime; }
            set
            {
                _lastStartTime = value;
                RaisePropertyChanged("Date");
            }
        }

        public clAlarmRule AlarmRule
        {
            get { return _alarmRule; }
            set
            {
                _alarmRule = value;
                RaisePropertyChanged("CommonRule");
            }
        }

        /// <summary>
        /// Both values go through the property setters, so constructing the object raises a
        /// notification for each of them.
        /// </summary>
        public AlarmRuleEventVm(clAlarmRule alarmRule, DateTime date)
        {
            AlarmRule = alarmRule;
            LastStartTime = date;
        }
    }
}
