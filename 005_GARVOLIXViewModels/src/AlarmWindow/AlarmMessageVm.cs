/*
 * Wraps an alarm rule and a fixed date for display: Time returns the date given at construction,
 * and Source returns the rule's ToString text each time it is read.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm;

namespace GARVOLIX.ViewModels.AlarmWindow
{
    public class AlarmMessageVm: ViewModelBase
    {
        readonly clAlarmRule _rule;
        readonly DateTime _date;

        public AlarmMessageVm(clAlarmRule rule, DateTime date)
        {
            _rule = rule;
            _date = date;
        }

        public DateTime Time
        {
            get { return _date; }
        }

        public string Source
        {
            get { return _rule.ToString(); }
        }
    }
}
