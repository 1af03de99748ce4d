using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Базовый интерфейс вью.
    /// </summary>
    /// <typeparam name="T">Тип контроллёра.</typeparam>
    public interface IBaseView<T> : IView
        where T : IBaseController
    {

        /// <summary>
        /// Контроллёр.
        /// </summary>
        T Controller { get; }
    }
}
