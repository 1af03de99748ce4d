namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Базовый интерфейс вью, который контроллёр получает в SetControllerView и приводит к своему
    /// интерфейсу вью.
    /// </summary>
    public interface IView
    {
    }
}
