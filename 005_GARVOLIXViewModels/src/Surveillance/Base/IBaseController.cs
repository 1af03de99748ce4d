using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Базовый интерфейс контроллёра.
    /// </summary>
    public interface IBaseController
    {
        /// <summary>
        /// Добавляет вью контроллёру.
        /// </summary>
        /// <param name="view">Вью.</param>
        void SetControllerView(IView view);
    }
}
