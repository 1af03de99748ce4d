namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Представляет класс управления очередями обработки.
	/// </summary>
	internal interface IArchiveCleanerQueueManagment 
	{
		/// <summary>
		/// Запускает обработку очередей.
		/// </summary>
		void Start();
	}
}
