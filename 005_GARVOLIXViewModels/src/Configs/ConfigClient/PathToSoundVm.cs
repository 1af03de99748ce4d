/*
 * One row of the alarm sound list, pairing an alarm number with a sound file path that the user
 * can replace through a file dialog.
 */
using System.Windows.Forms;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public class PathToSoundVm : ViewModelBase
	{
		private string _pathToFile;
		private int _alarmNumber;

		public string PathToFile
		{
			get { return _pathToFile; }
			set
			{
				_pathToFile = value;
				RaisePropertyChanged("PathToFile");
			}
		}

		public int AlarmNumber
		{
			get { return _alarmNumber; }
			set
			{
				_alarmNumber = value;
				RaisePropertyChanged("AlarmNumber");
			}
		}

		private DelegateCommand _selectFileCommand;

		public DelegateCommand SelectFileCommand
		{
			get { return _selectFileCommand ?? (_selectFileCommand = new DelegateCommand(SelectFileInternal)); }
		}

		/// <summary>
		/// Opens a dialog that requires an existing file, filtered by the resource pattern with
		/// .wav as the default extension. PathToFile changes only when the user confirms, so
		/// cancelling keeps the old path.
		/// </summary>
		private void SelectFileInternal()
		{
			var dialog = new OpenFileDialog();
			dialog.CheckFileExists = true;
			dialog.Filter = Resources.ConfigAlarmSoundsFilePattern;
			dialog.DefaultExt = ".wav";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				PathToFile = dialog.FileName;
			}
		}
	}
}
