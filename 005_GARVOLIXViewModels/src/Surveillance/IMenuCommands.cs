using System.Collections.Generic;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Интерфейс команды для контекстного меню.
    /// </summary>
    public interface IMenuCommands : ICommandHandler
    {
        /// <summary>
        /// Получение команд.
        /// </summary>
        List<ICommand> GetCommands();
    }
}
