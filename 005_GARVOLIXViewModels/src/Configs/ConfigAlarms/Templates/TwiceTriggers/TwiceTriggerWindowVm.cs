/*
 * Window view model for trigger comparison; it only holds the grid view model passed to its
 * constructor.
 */
using GARVOLIX.ViewModels.TwiceRecords;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.TwiceTriggers
{
    public class TwiceTriggerWindowVm : TwiceRecordWindowVm<TwiceTriggerVm, Interfaces.ITriggerVm>
    {
        public TwiceTriggerWindowVm(TwiceTriggerControlVm twiceViewVm)
            : base(twiceViewVm)
        {
        }
    }
}
