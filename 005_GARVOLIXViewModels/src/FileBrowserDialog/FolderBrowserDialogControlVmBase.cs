/*
 * Base view model for a folder-picker dialog that exposes a tree, the chosen path and three
 * commands, and leaves their behaviour to subclasses. Each command is built on first access and
 * wired to abstract hooks, so a subclass supplies the action and, for add folder and OK, the
 * can-execute check, while LoadTree fills the tree.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.FileBrowserDialog
{
    public abstract class FolderBrowserDialogControlVmBase : DialogViewModelBase, IFolderBrowserDialogControlVmBase
    {
        #region Fields

        /// <summary>
        /// Дерево
        /// </summary>
        protected ITreeViewControlVm _treeViewControlVm;

        /// <summary>
        /// Выбранный путь
        /// </summary>
        private string _selectedPath;

        #endregion Fields

        #region Commands

        /// <summary>
        /// Добавить папку
        /// </summary>
        private DelegateCommand _addFolderCommand;

        protected abstract bool CanAddFolderInternal();
        protected abstract void AddFolderInternal();

        /// <summary>
        /// Сохранить
        /// </summary>
        private DelegateCommand _okCommand;

        protected abstract bool CanOkInternal();
        protected abstract void OkInternal();

        /// <summary>
        /// Отмена
        /// </summary>
        private DelegateCommand _cancelCommand;

        protected abstract void CancelInternal();

        #endregion Commands

        #region Properties

        /// <summary>
        /// Дерево
        /// </summary>
        public ITreeViewControlVm TreeViewControlVm
        {
            // The field is protected and set by subclasses, so this returns null until a subclass
            // constructor assigns a tree.
            get { return _treeViewControlVm; }
        }

        /// <summary>
        /// Выбранный путь
        /// </summary>
        public string SelectedPath
        {
            get { return _selectedPath; }
            protected set
            {
                _selectedPath = value;
                // The property name is passed as a string, so renaming SelectedPath without
                // changing this literal would stop bindings from being notified.
                RaisePropertyChanged("SelectedPath");
            }
        }

        /// <summary>
        /// Комманда добавления папки
        /// </summary>
        public DelegateCommand AddFolderCommand
        {
            // The command is created on the first read and then reused, so every binding shares
            // the same instance.
            get { return _addFolderCommand ?? (_addFolderCommand = new DelegateCommand(AddFolderInternal, CanAddFolderInternal)); }
        }

        /// <summary>
        /// Команда сохранения
        /// </summary>
        public DelegateCommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new DelegateCommand(OkInternal, CanOkInternal)); }
        }

        /// <summary>
        /// Команда отмены
        /// </summary>
        public DelegateCommand CancelCommand
        {
            // No can-execute delegate is passed, so this command never disables cancel.
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal)); }
        }

        #endregion Properties

        #region IFolderBrowserDialogControlVmBase Members

        /// <summary>
        /// Инициализация дерева
        /// </summary>
        public abstract void LoadTree();

        #endregion
    }
}
