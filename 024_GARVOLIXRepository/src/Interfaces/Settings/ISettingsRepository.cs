namespace GARVOLIX.Repository.Interfaces.Settings
{
    using GARVOLIX.Repository.Interfaces.Utils;

    /// <summary>
    /// Интерфейс репозитория для работы настройками
    /// </summary>
    public interface ISettingsRepository<T> : IRepository<T>
    {
        /// <summary>
        /// Сохранить данные
        /// </summary>
        void Save(T data);
    }
}
