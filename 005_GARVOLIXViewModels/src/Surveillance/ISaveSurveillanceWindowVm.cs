/*
 * Declares the save-surveillance dialog: an editable name, a settable DialogResult, OK and Cancel
 * commands, and an OnClose event.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Surveillance
{
	public interface ISaveSurveillanceWindowVm
	{
		string Name { get; set; }
		DialogResultForm DialogResult { get; set; }

		DelegateCommand OkCommand { get; }

		DelegateCommand CancelCommand { get; }

		event EventHandler OnClose;
	}
}
