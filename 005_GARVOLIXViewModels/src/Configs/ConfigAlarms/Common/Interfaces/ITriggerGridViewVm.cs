using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Common.Interfaces
{
    /// <summary>
    /// VM грида просмотра триггеров.
    /// </summary>
    public interface ITriggerGridViewVm
    {
        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialization(ITemplateVm templateVm);

        /// <summary>
        /// Перемещение выбранной строки.
        /// </summary>
        /// <param name="direction">Тип операции перемещения.</param>
        /// <param name="record">Триггер выделенной строки.</param>
        void MoveSelectedRow(ITriggerVm record, bool direction);
    }
}
