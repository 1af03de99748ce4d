using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events
{
	/// <summary>
	/// Инициализирует новый экземпляр класса, который представляет информацию о событии завершения экспорта.
	/// </summary>
	public class ExportFinishedEventArgs : EventArgs
	{
		/// <summary>
		/// Признак, были ли ошибки при экспорте.
		/// </summary>
		public bool HasError { get; private set; }

		/// <summary>
		/// Инициализирует новый экземпляр класса, который представляет информацию о событии завершения экспорта.
		/// </summary>
		/// <param name="hasError">Признак, были ли ошибки при экспорте.</param>
		public ExportFinishedEventArgs(bool hasError)
		{
			// The value is set only in the constructor; the private setter keeps handlers from
			// changing the outcome they receive.
			HasError = hasError;
		}
	}
}
