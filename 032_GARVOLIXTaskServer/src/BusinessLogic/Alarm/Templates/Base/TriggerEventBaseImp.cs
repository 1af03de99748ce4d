/*
 * Base for event-sourced triggers. Its FillData is empty, so triggers from GetByTemplate come back
 * with no related data loaded.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base
{
    internal abstract class TriggerEventBaseImp<T, R> : TriggerBaseImp<T, R>
        where T : MarshalTriggerBase
        where R : class, ITriggerBaseRepository<T>
    {
        protected override void FillData(T mEntity, bool isLoadChild = true)
        {
        }
    }
}
