/*
 * Base for triggers sourced from a surveillance grid. The Source must be a
 * MarshalTriggerSurvSource, or a BusinessLogicException is thrown. Saves keep SurvGuid as the
 * loaded grid's Guid. Fill attaches that grid, and removal clears the window parameters first.
 */
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base
{
    internal abstract class TriggerWindowBaseImp<T, R> : TriggerBaseImp<T, R>
        where T : MarshalTriggerBase
        where R : class, ITriggerBaseRepository<T>
    {
        protected override void BeforeSave(T mEntity)
        {
            MarshalTriggerSurvSource mSource = CheckSource(mEntity);
            // SurvGuid is replaced with the Guid that the grid service returns for this lookup.
            mSource.SurvGuid = _survGridImp.GetByGuid(mSource.SurvGuid).Guid;
        }

        protected override void SaveAsRemovedInternal(T mTrigger)
        {
            // This is a direct cast, so Parameters of any other type throw InvalidCastException
            // before anything is cleared.
            var parameters = ((MarshalTriggerWindowParameters) mTrigger.Parameters);
            parameters.Logins.Clear();
            // The login and IP lists are emptied in place. RemoveEntityInternal calls this before
            // the base removal.
            parameters.Ips.Clear();
        }

        protected override void FillData(T mEntity, bool isLoadChild = true)
        {
            var mSource = CheckSource(mEntity);
            mSource.SurvGrid = _survGridImp.GetByGuid(mSource.SurvGuid);
        }

        private MarshalTriggerSurvSource CheckSource(T mTrigger)
        {
            var mSource = mTrigger.Source as MarshalTriggerSurvSource;
            if (mSource == null)
            {
                throw new BusinessLogicException("source is null");
            }
            return mSource;
        }
    }
}
