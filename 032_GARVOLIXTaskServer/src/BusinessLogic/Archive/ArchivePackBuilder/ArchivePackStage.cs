using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    /// <summary>
    /// Состояние загрузки этапа
    /// </summary>
    public enum ArchivePackStage
    {
        /// <summary>
        /// По умолчанию
        /// </summary>
        Prepare = 0,

        /// <summary>
        /// При выгрузке дочерних элементов 
        /// </summary>
        ExecuteArgumentChild = 1,

        /// <summary>
        /// При выполнении аргумента
        /// </summary>
        ExecuteArgument = 2,

        /// <summary>
        /// Загрузка файла успешно закончена
        /// </summary>
        StageDownloadedFile = 3,
    }
}
