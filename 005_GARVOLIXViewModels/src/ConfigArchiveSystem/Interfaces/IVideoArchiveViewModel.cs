/*
 * Declares the video archive tab view model, which pairs the folder list and the recording folder
 * view models under one asynchronous ApplyCommand. Initialization takes the server list view
 * model, Refresh reloads, and PerimeterChanged passes device perimeter changes in. The add and
 * delete folder events carry dialog arguments, and OnSaved is a plain EventArgs event.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces
{
	public interface IVideoArchiveViewModel
	{
		#region Props

		IVideoArchiveCatalogsVm VideoArchiveCatalogsVm { get; }

		IVideoArchiveCatalogsRecordingVm VideoArchiveCatalogsRecordingVm { get; }

		#endregion

		#region Commands

		AsyncProgressCommand ApplyCommand { get; }


		#endregion

		#region Methods

		/// <summary>
		/// Начальная инициализация
		/// </summary>
		void Initialization(IListServersControlVm listServersControlVm);

		void Refresh();

        void PerimeterChanged(clDevice device, PerimeterState state);

		#endregion

		#region Events

		event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;
		event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;
		event EventHandler<EventArgs> OnSaved;
		#endregion
	}
}
