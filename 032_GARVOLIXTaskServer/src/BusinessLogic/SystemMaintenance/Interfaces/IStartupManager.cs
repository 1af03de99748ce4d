using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces
{
    /// <summary>
    ///     Менеджер работы с запуском приложения.
    ///     Реализует проверку, была ли предыдущая работа программы
    ///     завершена корректно.
    /// </summary>
    public interface IStartupManager
    {
        /// <summary>
        ///     Проверить приложение на ошибки
        /// </summary>
        /// <returns>Сообщения об ошибках</returns>
        IEnumerable<string> CheckAppForErrors();
    }
}
