using GARVOLIX.ViewModels.TwiceRecords;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows.TwiceConfigWindows
{
    /// <summary>
    /// Модель конфликта при удалении окна ОСП-сетки
    /// </summary>
    public class TwiceConfigWindowRecordVm : TwiceRecordBaseVm<ConfigWindowVm>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="newRecord">Нововведенная запись</param>
        /// <param name="oldRecord">Существующая запись</param>
        public TwiceConfigWindowRecordVm(ConfigWindowVm newRecord, ConfigWindowVm oldRecord)
            : base(oldRecord, newRecord)
        {
        }
    }
}
