using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events
{
	/// <summary>
	/// Информация, отправляемая при начале задачи экспорта.
	/// </summary>
	public class ExportStartedEventArgs : EventArgs
	{
		/// <summary>
		/// Количество задач в очереди на исполнение.
		/// </summary>
		public int InputQueueLength { get; private set; }

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ExportStartedEventArgs"/> с заданным количеством задач в очереди.
		/// </summary>
		/// <param name="inputQueueLength">Количество задач в очереди на исполнение.</param>
		public ExportStartedEventArgs(int inputQueueLength)
		{
			// The queue length is captured at the moment the export starts and is not updated
			// later.
			InputQueueLength = inputQueueLength;
		}
	}
}
