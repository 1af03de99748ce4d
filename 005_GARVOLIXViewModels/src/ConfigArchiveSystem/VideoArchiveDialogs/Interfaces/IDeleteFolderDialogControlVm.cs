/*
 * Declares the delete-folder dialog: an IsDeleteAll choice, OK and Cancel commands, and the
 * outcome in Result.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
	public interface IDeleteFolderDialogControlVm
	{
		#region Props

		bool IsDeleteAll { get; set; }

		DialogResultForm Result { get; }
		#endregion

		#region Commands

		DelegateCommand OkCommand { get; }

		DelegateCommand CancelCommand { get; }

		#endregion
	}
}
