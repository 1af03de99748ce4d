/*
 * Conflict list for window configurations, pairing TwiceConfigWindowRecordVm with ConfigWindowVm.
 * It supplies only a header from the resources; all list behaviour comes from the base class.
 */
using GARVOLIX.ViewModels.TwiceRecords;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows.TwiceConfigWindows
{
    /// <summary>
    /// Модель представления конфликтов окон ОСП-сеток
    /// </summary>
    public class TwiceConfigWindowControlVm : TwiceRecordControlBaseVm<TwiceConfigWindowRecordVm, ConfigWindowVm>
    {
        #region Overrides of TwiceViewVm<TwiceConfigWindowRecordVm,ConfigWindowVm>

        /// <summary>
        /// Заголовок
        /// </summary>
        public override string Header
        {
            get { return Resources.TwiceConfigWindowControlVm_Header; }
        }
        #endregion
    }
}
