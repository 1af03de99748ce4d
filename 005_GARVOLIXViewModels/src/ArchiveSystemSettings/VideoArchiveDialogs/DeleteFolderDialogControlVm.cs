/*
 * Backs a confirmation dialog for removing an archive folder, leaving the IsDeleteAll choice (true
 * by default) and the closing command for the opener to read. Ok stores Result Ok and closes the
 * window with true, while Cancel stores Cancel and closes it with false.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs
{
    public class DeleteFolderDialogControlVm : DialogViewModelBase, IDeleteFolderDialogControlVm
    {
        #region Fields

        /// <summary>
        /// Bound to the view; it starts true from the constructor and nothing in this class reads
        /// it.
        /// </summary>
        private bool _isDeleteAll;

        private DelegateCommand _okCommand;
        
        private DelegateCommand _cancelCommand;

        #endregion

        #region Properties

        #region IsDeleteAll

        public bool IsDeleteAll
        {
            get
            {
                return _isDeleteAll;
            }
            set
            {
                _isDeleteAll = value;

                RaisePropertyChanged("IsDeleteAll");
            }
        }

        #endregion

        #region Result

        /// <summary>
        /// Set only by the two commands and always before the close is raised, so the value is in
        /// place when the closing is handled.
        /// </summary>
        private DialogResultForm _result;
        public DialogResultForm Result
        {
            get
            {
                return _result;
            }
            private set
            {
                _result = value;
            }
        }

        #endregion

        #region Commands

        #region OkCommand

        public DelegateCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new DelegateCommand(OkInternal));
            }
        }

        #endregion

        #region CancelCommand
        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal));
            }
        }
        #endregion

        #endregion

        #endregion
        
        #region Methods

        void OkInternal()
        {
            Result = DialogResultForm.Ok;
            RaiseCloseWindow(true);
        }

        void CancelInternal()
        {
            Result = DialogResultForm.Cancel;
            RaiseCloseWindow(false);
        }

        public DeleteFolderDialogControlVm()
        {
            IsDeleteAll = true;
        }

        #endregion

    }
}
