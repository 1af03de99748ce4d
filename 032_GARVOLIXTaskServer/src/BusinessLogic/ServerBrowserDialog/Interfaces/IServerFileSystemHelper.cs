using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;

namespace GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces
{
    /// <summary>
    /// Интерфейс хелпера выбора папки на сервере 
    /// </summary>
    public interface IServerFileSystemHelper
    {
        /// <summary>
        /// Получение пути к папке рабочего стола текущего пользователя.
        /// </summary>
        /// <returns>Путь к папке рабочего стола текущего пользователя.</returns>
        string GetDesktopPath();

        /// <summary>
        /// Получить папку рабочего стола.
        /// </summary>
        /// <returns>Путь и имя папки рабочего стола.</returns>
        MarshalFolder GetDesktopInfo();

        /// <summary>
        /// Получить папку Мои документы текущего пользователя.
        /// </summary>
        /// <returns>Путь к папке Мои документы текущего пользователя.</returns>
        string GetMyDocumentPath();

        /// <summary>
        /// Получить папку Мои документы.
        /// </summary>
        /// <returns>Путь и имя папки Мои документы.</returns>
        MarshalFolder GetMyDocumentInfo();

        /// <summary>
        /// Get the local accessible logical drives.
        /// </summary>
        /// <returns>List of drives.</returns>
        List<MarshalDriver> GetDrives();

        /// <summary>
        /// Get the files and dirs in dir.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="isFindFiles">If true find files and dirs, if false dirs only.</param>
        /// <returns>two lists: List of dirs in selected dir. List of files if isFindFiles is true.</returns>
        MarshalFolder GetFilesAndDir(string path, bool isFindFiles = false);

        /// <summary>
        /// Get the name and description of the domain.
        /// </summary>
        /// <returns>List of the name and description of the domain.</returns>
        List<MarshalNetworkGroup> GetNetworkGroup();

        /// <summary>
        /// Get computers of the domain.
        /// </summary>
        /// <param name="group">Name and descriptionof the domain.</param>
        /// <returns>List of the computers of the domain.</returns>
        List<MarshalNetworkComputer> GetNetworkComputers(MarshalNetworkGroup group);

        /// <summary>
        /// Get shares and admin shares of the computer.
        /// </summary>
        /// <param name="networkComputer">The computer whose shares you want to find.</param>
        /// <returns>List of shares and admin shares of the computer.</returns>
        List<MarshalNetworkComputerShare> GetNetworkComputerShares(MarshalNetworkComputer networkComputer);

        /// <summary>
        /// Save edting info in selected folder.
        /// </summary>
        /// <param name="folder">Folder with was edited.</param>
        /// <returns>saved folder.</returns>
        MarshalFolder Save(MarshalFolder folder);
    }
}
