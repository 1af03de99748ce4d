/*
 * Declares the add-folder dialog view model. The user sets an archive path and a space allotment,
 * while available and total disk space, foreground and border brushes and a tooltip give feedback.
 * Initialization takes the server, per-drive space figures keyed by string, and the existing
 * folder view models. Result holds the dialog outcome as a DialogResultForm.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Media;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    public interface IAddFolderDialogControlVm
    {
        #region Props

        RecordFolderVm RecordFolderVm { get; }

        long ArchiveSpace { get; set; }

        bool ArchiveSpaceIsEnabled { get; set; }

        Brush AvailableSpaceForeground { get; }

        Brush AvailableSpaceUnitsForeground { get; }

        long AvailableSpaceOnDisk { get; }

        long TotalSpaceOnDisk { get; }

        string TooltipText { get; }

        bool TooltipIsOpen { get; set; }

        string ArchivePath { get; set; }

        Brush SpinEditBorderBrush { get; }

        DialogResultForm Result { get; }

        #endregion

        #region Commands

        /// <summary>
        /// Создает новый каталог
        /// </summary>
        DelegateCommand AddCommand { get; }

        /// <summary>
        /// Отменить создание каталога
        /// </summary>
        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Обзор каталогов
        /// </summary>
        DelegateCommand BrowseCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        ///  Начальная инициализация
        /// </summary>
        void Initialization(clConfigServer server, Dictionary<string, DriveSpace> drivesSpaces, ObservableCollection<IRecordFolderVm> recordFoldersVms);

        #endregion

        #region Events

        /// <summary>
        /// This event uses the FolderBrowserDialogEventArgs from the FileBrowserDialog.Server
        /// namespace, whereas the snapshot archive view model uses the Local one.
        /// </summary>
        event EventHandler<FileBrowserDialog.Server.FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;

        #endregion
    }
}
