using System;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs
{
    /// <summary>
    /// Аргументы события диалогового окна удаления каталога.
    /// </summary>
    public class DeleteFolderDialogEventArgs : EventArgs
    {
        /// <summary>
        /// Модель диалогового окна удаления каталога
        /// </summary>
        public IDeleteFolderDialogWindowVm WindowVm { get; private set; }

        /// <summary>
        /// Carries the window model so the handler can show the delete dialog.
        /// </summary>
        public DeleteFolderDialogEventArgs(IDeleteFolderDialogWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
