/*
 * Repository contract for MarshalTriggerPresetTransferEvent, adding no members beyond
 * ITriggerBaseRepository's own.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerPresetTransferEventRepository : ITriggerBaseRepository<MarshalTriggerPresetTransferEvent>
    {
    }
}
