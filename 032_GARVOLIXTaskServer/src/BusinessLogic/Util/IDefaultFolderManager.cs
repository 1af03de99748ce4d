namespace GARVOLIX.TaskServer.BusinessLogic.Util
{
    /// <summary>
    ///     Менеджер созданий папок по умолчанию
    /// </summary>
    public interface IDefaultFolderManager
    {
        /// <summary>
        ///     Создать папки по умолчанию из Конфигурационного файла
        /// </summary>
        void Initialization();
    }
}
