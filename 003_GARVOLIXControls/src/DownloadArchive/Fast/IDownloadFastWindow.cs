/*
 * Contract for a window that takes a data context and can be shown, with an owner window that
 * defaults to null.
 */
using System.Windows;

namespace GARVOLIX.Controls.DownloadArchive.Fast
{
	public interface IDownloadFastWindow
	{
		#region Properties

		object WindowDataContext { get; set; }

		#endregion Properties

		#region Methods

		void ShowWindow(Window windowOwner = null);

		#endregion Methods
	}
}
