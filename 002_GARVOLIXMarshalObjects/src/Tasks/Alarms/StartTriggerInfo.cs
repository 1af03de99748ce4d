using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
  // Summary:
  //     Rule parameters for trigger
  [Serializable]
  public class StartTriggerInfo
  {
    /// Summary: Rule
    public MarshalAlarmRule AlarmRule { get; private set; }

    /// Summary: Date of rule
    public DateTime Date { get; private set; }
    
    /// Summary: Guid of external event (alarm)
    public Guid ExternalGuid { get; private set; }

    /// Summary: Constructor
    public StartTriggerInfo(MarshalAlarmRule alarmRule, DateTime date, Guid externalGuid)
    {
      AlarmRule = alarmRule;
      Date = date;
      ExternalGuid = externalGuid;
    }
    /// <summary>
    /// Without an external event, the external guid is Guid.Empty.
    /// </summary>
    public StartTriggerInfo(MarshalAlarmRule alarmRule, DateTime date) : this(alarmRule, date, Guid.Empty) { }
  }
}
