using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Dialogs;

namespace GARVOLIX.ViewModels.Surveillance.Online
{
    /// <summary>
    /// Контроллёр панели конфигурации.
    /// </summary>
    public interface ISurveillanceOnlinePanelController : ISurveillanceLayoutPanelController
    {
        /// <summary>
        /// Вьюмодель представлений.
        /// </summary>
        ISavedGridsListBoxVm SavedGridsListBoxVm { get; set; }

        /// <summary>
        /// Вьюмодель окна сохранения.
        /// </summary>
        ISaveSurveillanceWindowVm SaveSurveillanceWindowVm { get; }

        /// <summary>
        /// Вьюмодель окна сохранения с именем аналогичным существующему.
        /// </summary>
        ISaveAsDuplicateNameDialogVm SaveAsDuplicateNameDialogVm { get; }

        /// <summary>
        /// Сохранение.
        /// </summary>
        void Save();

        /// <summary>
        /// Удаление.
        /// </summary>
        void Remove();

        /// <summary>
        /// Обработка изменений конфигурации.
        /// </summary>
        void HandleGridChanges();
    }
}
