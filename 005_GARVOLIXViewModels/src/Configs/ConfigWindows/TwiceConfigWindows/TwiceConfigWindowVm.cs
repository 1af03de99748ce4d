using GARVOLIX.ViewModels.TwiceRecords;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows.TwiceConfigWindows
{
    /// <summary>
    /// Модель представления окна с конфликтами
    /// </summary>
    public class TwiceConfigWindowVm : TwiceRecordWindowVm<TwiceConfigWindowRecordVm, ConfigWindowVm>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="twiceViewVm">Модель представления с конфликтами при удалении окна ОСП-сетки</param>
        public TwiceConfigWindowVm(TwiceConfigWindowControlVm twiceViewVm)
            : base(twiceViewVm)
        {
        }
    }
}
