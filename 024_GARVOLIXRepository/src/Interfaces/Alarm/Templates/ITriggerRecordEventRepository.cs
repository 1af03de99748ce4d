/*
 * Repository contract for MarshalTriggerRecordEvent, adding nothing to ITriggerBaseRepository's
 * members.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerRecordEventRepository : ITriggerBaseRepository<MarshalTriggerRecordEvent>
    {
    }
}
