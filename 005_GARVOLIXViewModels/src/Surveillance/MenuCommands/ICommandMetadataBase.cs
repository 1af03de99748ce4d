namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Базовые метаданные команды.
    /// </summary>
    public interface ICommandMetadataBase
    {
        /// <summary>
        /// Заголовок.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Подсказка.
        /// </summary>
        string Hint { get; }
    }
}
