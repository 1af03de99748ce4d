namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Интерфейс модели представления подключения к серверу.
    /// </summary>
    public interface ICurrentUserControlVm
    {
        /// <summary>
        /// Имя сервера.
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// Флаг на то, что текущий сервер подключен.
        /// </summary>
        bool IsActive { get; }
    }
}
