/*
 * A confirmation dialog in which Ok and Cancel each set Result and then raise the close, with true
 * for Ok and false for Cancel. Result starts as Cancel, so if neither command runs the dialog
 * reports Cancel.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs
{
    /// <summary>
    /// Вью модель контрола диалогового окна.
    /// </summary>
    public class DeleteFolderDialogControlVm : DialogViewModelBase, IDeleteFolderDialogControlVm
    {
        #region Поля

        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;

        #endregion

        #region Приватные методы

        /// <summary>
        /// Ok
        /// </summary>
        private void OkInternal()
        {
            // Result is set first so it is already final when the close is raised.
            Result = DialogResultForm.Ok;
            RaiseCloseWindow(true);
        }

        /// <summary>
        /// Отмена
        /// </summary>
        private void CancelInternal()
        {
            Result = DialogResultForm.Cancel;
            RaiseCloseWindow(false);
        }

        #endregion

        public DeleteFolderDialogControlVm()
        {
            Result = DialogResultForm.Cancel;
        }

        #region Свойства

        /// <summary>
        /// Результат диалогового окна
        /// </summary>
        public DialogResultForm Result { get; private set; }

        /// <summary>
        /// Комманда Ok
        /// </summary>
        public DelegateCommand OkCommand
        {
            get
            {
                // The command is created once on first access, so the view always binds the same
                // instance.
                return _okCommand ?? (_okCommand = new DelegateCommand(OkInternal));
            }
        }

        /// <summary>
        /// Комманда Cancel
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal));
            }
        }
        #endregion
    }
}
