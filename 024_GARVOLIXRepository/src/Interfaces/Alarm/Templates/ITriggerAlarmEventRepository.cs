/*
 * Repository contract for MarshalTriggerAlarmEvent, adding nothing to ITriggerBaseRepository's
 * members.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerAlarmEventRepository : ITriggerBaseRepository<MarshalTriggerAlarmEvent>
    {
    }
}
