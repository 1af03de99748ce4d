/*
 * Repository contract for MarshalTriggerPlaySound, adding nothing to ITriggerBaseRepository's
 * members.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerPlaySoundRepository : ITriggerBaseRepository<MarshalTriggerPlaySound>
    {
    }
}
