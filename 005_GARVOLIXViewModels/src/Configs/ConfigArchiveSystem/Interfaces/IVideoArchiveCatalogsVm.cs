using System;
using System.Collections.Generic;
using System.ComponentModel;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs;
using GARVOLIX.ViewModels.Helpers;
using DevExpress.Xpf.Mvvm;
using System.Threading;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
	/// <summary>
	/// Child view model for the list of archive folders; unlike the recording child it is not
	/// disposable.
	/// </summary>
	public interface IVideoArchiveCatalogsVm
	{
        /// <summary>
        /// Отображает, занята ли вью-модель решением какой-То задачи прямо сейчас
        /// </summary>
		bool IsLoading
		{
			// Settable so the parent view model can mark this child busy while it loads.
			get;
			// Set it back to false when the work ends, or the screen stays in the busy state.
			set;
		}

        /// <summary>
        /// Отображает, находятся ли данные в режиме редактирования
        /// </summary>
        bool IsEdit { get; }

		/// <summary>
		/// Папки, видимые пользователю
		/// </summary>
		ICollectionView RealFolders
		{
			// A collection view over the folders, so the view can sort and filter without copying
			// the list.
			get;
		}

		/// <summary>
		/// Добавить папку
		/// </summary>
		DelegateCommand AddCommand
		{
			// Raises OnAddRecordPath; the view shows the dialog, the view model does not.
			get;
		}

		/// <summary>
		/// Редактировать папку
		/// </summary>
		DelegateCommand EditCommand
		{
			// Raises OnChangeFolder for the selected folder.
			get;
		}

		/// <summary>
		/// Удалить папку
		/// </summary>
		AsyncProgressCommand DeleteCommandAsync
		{
			// Asynchronous because deletion waits for the server; confirmation goes through
			// OnDeleteRecordPath first.
			get;
		}
        
		/// <summary>
		/// Инициализация данных
		/// </summary>
        List<IRecordFolderVm> Initialization(clArchiveSettings settings, CancellationToken token);
        
        /// <summary>
		/// Активировать диалоговое окно добавления папки
		/// </summary>
		event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;

		/// <summary>
		/// Активировать диалоговое окно удаления папки
		/// </summary>
		event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;

		/// <summary>
		/// Активировать диалоговое окно выбора папки
		/// </summary>
		event EventHandler<ChangeFolderDialogEventArgs> OnChangeFolder;

        /// <summary>
        /// Закрыть окно редактирования, т.к. сохранение удачно завершилось
        /// </summary>
        void SavedOk();
	}
}
