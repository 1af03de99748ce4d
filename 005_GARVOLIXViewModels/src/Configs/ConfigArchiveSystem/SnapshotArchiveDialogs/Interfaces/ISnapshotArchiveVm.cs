using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.ViewModels.FileBrowserDialog.Local;
using DevExpress.Xpf.Mvvm;
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces {
    /// <summary>
    /// View model for choosing the snapshot folder and showing its disk space.
    /// </summary>
    public interface ISnapshotArchiveVm {
        /// <summary>
        /// Директория для сохранения снимков
        /// </summary>
        string SnapshotDirectory { get; set; }

        /// <summary>
        /// Доступное свободное пространство на диске для снимков
        /// </summary>
        long AvailableSpace { get; set; }

        /// <summary>
        /// Доступное полное пространство на диске для снимков
        /// </summary>
        long TotalAvailableSpace { get; set; }

        /// <summary>
        /// Команда для применения изменений
        /// </summary>
        DelegateCommand ApplyCommand { get; }

        /// <summary>
        /// Команда для выбора новой директории для снимков
        /// </summary>
        DelegateCommand BrowseCommand { get; }

        /// <summary>
        /// Инициализация данных
        /// </summary>
        void Initialization(clArchiveSettings settings);

        /// <summary>
        /// Событие, поднимающееся при необходимости выбрать папку
        /// </summary>
        event EventHandler<FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;

        /// <summary>
        /// Коретные данные для применения изменений
        /// </summary>
        bool CanApply { get; }

        /// <summary>
        /// Callers should check CanApply before calling this.
        /// </summary>
        void Apply();
    }
}
