/*
 * Declares the disposable view model for the record folders used in recording, with a default
 * folder, a loading flag and a default-folder event. Initialization takes the server, archive
 * settings, folder view models and a cancellation token. ChangeFolder applies a folder change,
 * with isDelete marking a deletion.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces
{
	public interface IVideoArchiveCatalogsRecordingVm : IDisposable
	{
		#region Props
		
		bool IsLoading { get; set; }
		
		AsyncObservableCollection<IRecordFolderVm> RecordFoldersVms { get; }
		
		IRecordFolderVm DefaultRecordFolderVm { get; set; }

		#endregion

		#region Methods

		void Initialization(clConfigServer server, clArchiveSettings settings, List<IRecordFolderVm> recordFolders, CancellationToken token);

		void PerimeterChanged(GARVOLIX.Client.Device.clDevice device, GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.PerimeterState state);
		#endregion
	    
		#region Events
		
		event EventHandler OnSelectedDefaultFolder;
		
		#endregion

		void ChangeFolder(IRecordFolderVm recordFolderVm, bool isDelete);
	}
}
