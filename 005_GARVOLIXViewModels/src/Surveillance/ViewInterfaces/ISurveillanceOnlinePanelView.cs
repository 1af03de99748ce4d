using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Вью панели просмотра.
    /// </summary>
    public interface ISurveillanceOnlinePanelView : ISurveillanceLayoutPanelView
    {
        /// <summary>
        /// Отображение окна сохранения.
        /// </summary>
        DialogResultForm SaveShowDialog();

        /// <summary>
        /// Отображение окна сохранения с аналогичным именем.
        /// </summary>
        DialogResultForm? SaveDuplicateShowDialog();
    }
}
