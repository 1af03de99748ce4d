using System.Drawing;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Метод получения метаданных для всех состояний команды.
    /// </summary>
    public interface ICommandMetadata : ICommandMetadataBase
    {
        /// <summary>
        /// Получение иконки для состояния команды .
        /// </summary>
        /// <param name="state">Состояние команды.</param>
        Image GetGlyph(CommandState state);

        /// <summary>
        /// Получение заголовка для состояния команды.
        /// </summary>
        /// <param name="state">Состояние команды.</param>
        string GetCaption(CommandState state);

        /// <summary>
        /// Получение подсказки для состояния команды.
        /// </summary>
        /// <param name="state">Состояние команды.</param>
        string GetHint(CommandState state);
    }
}
