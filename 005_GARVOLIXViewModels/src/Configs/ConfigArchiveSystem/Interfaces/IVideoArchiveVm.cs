using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs;
using GARVOLIX.ViewModels.Helpers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    /// <summary>
    /// Tab view model that combines the two folder child view models and a shared apply command.
    /// </summary>
    public interface IVideoArchiveVm : ITabHeader
    {
       	/// <summary>
        /// Подчиненная вью-модель, отвечающая за отображение и редактирование записываемых папок
        /// </summary>
		IVideoArchiveCatalogsVm VideoArchiveCatalogsVm
		{
			// Its Initialization result is the folder list passed to
			// VideoArchiveCatalogsRecordingVm.
			get;
		}

        /// <summary>
        /// Подчиненная вью-модель, отвечающая за отображение и редактирование альтернативных папок для записи
        /// </summary>
        IVideoArchiveCatalogsRecordingVm VideoArchiveCatalogsRecordingVm
		{
			// Initialized from the folders that VideoArchiveCatalogsVm returns.
			get;
		}

        /// <summary>
        /// Применить
        /// </summary>
        AsyncProgressCommand ApplyCommand
        {
            // Asynchronous so the window stays responsive while settings are sent.
            get;
        }

        /// <summary>
        /// Производит инициализацию необходимых данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Производит обновление необходимых данных
        /// </summary>
        void Refresh();

        /// <summary>
        ///  Перехватывает изменения объекта
        /// </summary>
        /// <param name="device">Наблюдаемый объект</param>
        /// <param name="state">Состояние объекта</param>
        void PerimeterChanged(clDevice device, PerimeterState state);

        /// <summary>
        /// Активировать диалоговое окно добавления папки
        /// </summary>
        event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;

        /// <summary>
        /// Активировать диалоговое окно удаления папки
        /// </summary>
        event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;
    }
}
