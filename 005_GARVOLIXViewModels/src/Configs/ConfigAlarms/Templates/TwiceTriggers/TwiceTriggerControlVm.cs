/*
 * Gives the trigger comparison grid its own header text, while row handling and the dialog
 * commands come from the shared base.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.TwiceRecords;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.TwiceTriggers
{
    public class TwiceTriggerControlVm : TwiceRecordControlBaseVm<TwiceTriggerVm, ITriggerVm>
    {
        public override string Header
        {
            get { return Resources.TwiceTriggerControlVm_Header; }
        }
    }
}
