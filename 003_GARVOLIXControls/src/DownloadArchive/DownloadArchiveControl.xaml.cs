using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.DownloadArchive
{
	/// <summary>
	/// Контрол скачивания архива
	/// </summary>
	public partial class DownloadArchiveControl : UserControl
	{
	    #region Конструкторы

	    /// <summary>
	    /// Конструктор по умолчанию
	    /// </summary>
		public DownloadArchiveControl()
		{
			// Required to initialize variables
			InitializeComponent();
		}

	    #endregion // Конструкторы
	}
}
