/*
 * Alarm-rule form of the generic two-record view model.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.TwiceRecords;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.TwiceAlarmRules
{
    public class TwiceAlarmRuleVm : TwiceRecordBaseVm<IAlarmRuleVm>
    {
        /// <summary>
        /// Passes oldRecord first and newRecord second to the base constructor.
        /// </summary>
        public TwiceAlarmRuleVm(IAlarmRuleVm newRecord, IAlarmRuleVm oldRecord)
            : base(oldRecord, newRecord)
        {
        }
    }
}
