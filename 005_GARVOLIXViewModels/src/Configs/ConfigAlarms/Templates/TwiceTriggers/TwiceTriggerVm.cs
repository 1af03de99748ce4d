/*
 * Pairs an old and a new trigger record as one selectable row of the comparison grid.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.TwiceRecords;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.TwiceTriggers
{
    public class TwiceTriggerVm : TwiceRecordBaseVm<ITriggerVm>
    {
        /// <summary>
        /// Arguments arrive new first, but the base takes old first, hence the swap.
        /// </summary>
        public TwiceTriggerVm(ITriggerVm newRecord, ITriggerVm oldRecord)
            : base(oldRecord, newRecord)
        {
            
        }
    }
}
