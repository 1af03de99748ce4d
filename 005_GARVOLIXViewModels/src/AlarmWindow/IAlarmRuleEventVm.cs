/*
 * Pairs an alarm rule with the last time it started.
 */
using GARVOLIX.Client.Alarm;
using System;

namespace GARVOLIX.ViewModels.AlarmWindow
{
    public interface IAlarmRuleEventVm
    {
        DateTime LastStartTime { get; set; }

        clAlarmRule AlarmRule { get; set; }
    }
}
