using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IFolderBrowserFacade

	/// <summary>
	/// Предоставляет контракт для работы дерева каталогов.
	/// </summary>
	[ServiceContract]
	public interface IFolderBrowserFacade
	{
		/// <summary>
		/// Paths are those of the server machine, not of the client.
		/// </summary>
		[OperationContract]
		string GetDesktopPath();

		[OperationContract]
		MarshalFolder GetDesktopInfo();

		[OperationContract]
		string GetMyDocumentPath();

		[OperationContract]
		MarshalFolder GetMyDocumentInfo();

		/// <summary>Взять все диски на сервере, которые можно добиться.</summary>
		[OperationContract]
		List<MarshalDriver> GetDriversInfo();

		/// <summary>
		/// path is resolved on the server's file system.
		/// </summary>
		[OperationContract]
		MarshalFolder GetFolderInfo(string path);

		/// <summary>
		/// Returns the folder as saved, which may differ from the input.
		/// </summary>
		[OperationContract]
		MarshalFolder Save(MarshalFolder folder);

		[OperationContract]
		List<MarshalNetworkGroup> GetNetworkGroup();

		[OperationContract]
		List<MarshalNetworkComputer> GetNetworkComputers(MarshalNetworkGroup group);

		[OperationContract]
		List<MarshalNetworkComputerShare> GetNetworkComputerShares(MarshalNetworkComputer networkComputer);

		/// <summary>Получить размер папки.</summary>
		/// <param name="path">Полный путь к папке.</param>
		[OperationContract]
		long FolderSize(string path);

		/// <summary>Проверить пустая ли папка.</summary>
		/// <param name="path">Полный путь к папке.</param>
		[OperationContract]
		bool IsFolderEmpty(string path);

		/// <summary>Получить свободное место на диске(драйвв).</summary>
		/// <returns>KeyPair - имя драйва, size.</returns>
		[OperationContract]
		IDictionary<string, long> GetFreeSpaceOnDrives();

		/// <summary>Получить свободное место на диске связанном с данным путём.
		/// Если такого пути нет, то ничего не возвращаю.</summary>
		/// <param name="path">Путь до папки.</param>
		[OperationContract]
		long GetFreeSpaceOnDrive(string path);


        /// <summary>
        /// Получить свободное место на диске, на котором хранятся все записи
        /// </summary>
        [OperationContract]
        long GetFreeSpace(string path, long recordFolderMaxSize);


        /// <summary>
        /// Checks writability on the server, with the rights of the server process.
        /// </summary>
        [OperationContract]
		bool IsDirectoryWritable(string path);

		/// <summary>
		/// Size in bytes, as for the free space operations.
		/// </summary>
		[OperationContract]
		long GetTotalSpaceOnDrive(string path);

		/// <summary>
		/// Checks a file, not a folder, on the server side.
		/// </summary>
		[OperationContract]
		bool IsExistFile(string path);
	}
	#endregion
}
