using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events
{
	/// <summary>
	/// Информация о прогрессе текущего этапа.
	/// </summary>
	public class ExportStepProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Описание текущего этапа.
		/// </summary>
		public ExportStage StepDescription { get; private set; }

		/// <summary>
		/// Текущий прогресс.
		/// </summary>
		public int Progress { get; private set; }

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ExportStepProgressEventArgs"/> с заданными параметрами.
		/// </summary>
		/// <param name="stepDescription">Описание текущего этапа.</param>
		/// <param name="progress">Текущий прогресс.</param>
		public ExportStepProgressEventArgs(ExportStage stepDescription, int progress)
		{
			// Progress is passed on as given; no range is checked here.
			StepDescription = stepDescription;
			Progress = progress;
		}
	}
}
