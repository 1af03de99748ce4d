using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.ViewModels.TreeSettingsDialog;
using GARVOLIX.ViewModels.TreeSettingsControl.EventArgs;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.ViewModels.TreeSettingsControl
{
    /// <summary>
    /// Модель представления контрола для настроек отображаемого дерева архива
    /// </summary>
    public class TreeSettingsControlVm : ITreeSettingsControlVm
    {
        private DelegateCommand _openCommand;

        /// <summary>
        /// Событие обратного вызова для открытия диалога настроек
        /// </summary>
        public event EventHandler<OpenSettigsListWindowEventArgs> OnOpen;

        /// <summary>
        /// Модель представления для диалога настроек
        /// </summary>
        public ITreeSettingsDialogWindowVm TreeSettingsDialogWindowVm
        {
            get;
            private set;
        }

        /// <summary>
        /// The dialog view model is taken from the client container here, so this control always
        /// owns one dialog instance for its lifetime.
        /// </summary>
        public TreeSettingsControlVm()
        {
            // Подтянем вьюмодель диалога настроек
            TreeSettingsDialogWindowVm = IoCClient.Instance.Get<ITreeSettingsDialogWindowVm>();

            // Subscribed once in the constructor and never removed, so the dialog view model keeps
            // this control alive while it lives.
            TreeSettingsDialogWindowVm.OnApply += TreeSettingsDialogWindowVm_OnApply;
        }

        /// <summary>
        /// Обработчик события на применение настроек
        /// </summary>
        private void TreeSettingsDialogWindowVm_OnApply(object sender, System.EventArgs e)
        {
            // Обновим дерево, если такое есть
            if (TreeControlVm != null)
                TreeControlVm.RefreshAsync();                
        }

        /// <summary>
        /// Команда на открытие диалога настроек
        /// </summary>
        public DelegateCommand OpenCommand
        {
            get
            {
                // Created lazily once; the command can always execute.
                return _openCommand ??
                       (_openCommand = new DelegateCommand(OpenInternal, true));
            }
        }

        /// <summary>
        /// Открывает диалог настроек
        /// </summary>
        private void OpenInternal()
        {
            // Without a subscriber the command does nothing, since opening the window is left to
            // whoever handles the event.
            if (OnOpen != null)
                OnOpen(this, new OpenSettigsListWindowEventArgs(TreeSettingsDialogWindowVm));
        }


        /// <summary>
        /// Инициализация
        /// </summary>
        public void Initialization()
        {

        }

        /// <summary>
        /// Взводит текущую вьюмодель дерева
        /// </summary>
        public ITreeViewControlVm TreeControlVm
        {
            // May stay null; the apply handler then skips the tree refresh.
            get;
            set;
        }
    }
}
