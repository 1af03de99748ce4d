/*
 * Base for triggers sourced from a channel. The trigger's Source must be a
 * MarshalTriggerChannelSource, or a BusinessLogicException is thrown. Before a save, ChannelGuid
 * is replaced with the Guid of the channel that is loaded. On fill, the loaded channel is attached
 * to the source.
 */
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base
{
    internal abstract class TriggerChannelBaseImp<T, R> : TriggerBaseImp<T, R>
        where T : MarshalTriggerBase
        where R : class, ITriggerBaseRepository<T>
    {
        protected override void BeforeSave(T mEntity)
        {
            MarshalTriggerChannelSource mSource = CheckSource(mEntity);
            // The stored Guid is the one the channel service returns for this lookup.
            mSource.ChannelGuid = _channelImp.GetByGuid(mSource.ChannelGuid, true).Guid;
        }

        protected override void FillData(T mEntity, bool isLoadChild = true)
        {
            var mSource = CheckSource(mEntity);
            mSource.Channel = _channelImp.GetByGuid(mSource.ChannelGuid, true);
        }

        /// <summary>
        /// Both BeforeSave and FillData use this check, so a missing or wrongly typed Source fails
        /// on save and on load.
        /// </summary>
        private MarshalTriggerChannelSource CheckSource(T mTrigger)
        {
            var mSource = mTrigger.Source as MarshalTriggerChannelSource;
            if (mSource == null)
            {
                throw new BusinessLogicException("source is null");
            }
            return mSource;
        }
    }
}
