/*
 * Edits the sound file used for each alarm. Initialization builds one PathToSoundVm per stored
 * path, numbering them from 1 in stored order. CanSave compares the rows with the stored paths,
 * and Save writes each row back under its alarm number.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public class ConfigAlarmSoundsVm : ViewModelBase, IConfigAlarmSoundsVm
	{
		public ConfigAlarmSoundsVm()
		{
			PathsToSounds = new ObservableCollection<PathToSoundVm>();
		}

		public ICollection<PathToSoundVm> PathsToSounds { get; private set; }

		public void Initialization()
		{
			PathsToSounds.Clear();
			int i = 1;
			foreach (
				var path in
					ClientParameters.PathsToSounds)
			{
				PathsToSounds.Add(new PathToSoundVm {PathToFile = path, AlarmNumber = i++});
			}
		}

		public bool CanSave
		{
			get
			{
				int i = 0;
				// Sorting by AlarmNumber lines up row n with stored index n-1; the first differing
				// path reports a change.
				foreach (var path in PathsToSounds.OrderBy(x => x.AlarmNumber))
				{
					if (path.PathToFile != ClientParameters.PathsToSounds[i++])
					{
						return true;
					}
				}

			    return false;
			}
		}

		public void Save()
		{
			foreach (var pathToSoundVm in PathsToSounds)
			{
				ClientParameters.SetPathToSound(pathToSoundVm.AlarmNumber, pathToSoundVm.PathToFile);
			}
		}
	}
}
