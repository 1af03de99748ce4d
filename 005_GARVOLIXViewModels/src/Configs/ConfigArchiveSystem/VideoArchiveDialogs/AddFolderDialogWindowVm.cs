using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs
{
    /// <summary>
    /// Вью модель диалогового окна.
    /// </summary>
    public class AddFolderDialogWindowVm : IAddFolderDialogWindowVm
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="controlVm"> Модель управляющего элемента диалогового окна </param>
        public AddFolderDialogWindowVm(IAddFolderDialogControlVm controlVm)
        {
            // The window only wraps the control model; the commands and Result belong to the
            // control.
            AddFolderDialogControlVm = controlVm;
        }

        /// <summary>
        /// Заголовок окна.
        /// </summary>
        public string Title
        {
            get
            {
                return Resources.AddFolderDialogWindowVm_Title;
            }
        }

        /// <summary>
        /// Модель управляющего элемента IControl диалогового окна.
        /// </summary>
        public IAddFolderDialogControlVm AddFolderDialogControlVm { get; private set; }
    }
}
