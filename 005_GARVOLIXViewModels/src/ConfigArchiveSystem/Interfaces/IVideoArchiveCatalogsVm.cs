/*
 * Declares the view model for the editable list of record folders, backed by Source, with refresh,
 * add and delete commands. Initialization takes the server, archive settings and a cancellation
 * token and returns a List of IRecordFolderVm, the same type that
 * IVideoArchiveCatalogsRecordingVm.Initialization accepts. The three events carry the add, delete
 * and change folder dialog arguments.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces
{
	public interface IVideoArchiveCatalogsVm
	{
		#region Props

		bool IsLoading { get; set; }
		
		ObservableCollection<IRecordFolderVm> Source { get; }

		#endregion
		
		#region Commands

		AsyncProgressCommand RefreshCommand { get; }
		
		DelegateCommand AddCommand { get; }
		
		DelegateCommand DeleteCommand { get; }

		#endregion
		
		#region Methods

		List<IRecordFolderVm> Initialization(clConfigServer server, clArchiveSettings settings, CancellationToken token);

	    #endregion
        
		#region Events
		
		event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;
	    
		event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;
		
		event EventHandler<ChangeFolderDialogEventArgs> OnChangeFolder;
	    
		#endregion
	}
}
