using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs
{
    /// <summary>
    /// Вью модель диалогового окна.
    /// </summary>
    public class DeleteFolderDialogWindowVm : IDeleteFolderDialogWindowVm
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public DeleteFolderDialogWindowVm(IDeleteFolderDialogControlVm controlVM)
        {
            // The window only wraps the control model; the commands and Result belong to the
            // control.
            DeleteFolderDialogControlVm = controlVM;
        }

        /// <summary>
        /// Заголовок окна.
        /// </summary>
        public string Title
        {
            get
            {
                return Resources.DeleteFolderDialogWindowVm_Title;
            }
        }

        /// <summary>
        /// Модель управляющего элемента IControl диалогового окна.
        /// </summary>
        public IDeleteFolderDialogControlVm DeleteFolderDialogControlVm { get; private set; }
    }
}
