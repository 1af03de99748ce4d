using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.TreeSettingsDialog
{
    /// <summary>
    /// Модель представления окна диалога настроек дерева.
    /// </summary>
    public class TreeSettingsDialogWindowVm : ViewModelBase, ITreeSettingsDialogWindowVm
    {
        /// <summary>
        /// Событие обратного вызова на подтверждение новых настроек.
        /// </summary>
        public event EventHandler OnApply;

        /// <summary>
        /// Модель представлени AView для диалога настроек.
        /// </summary>
        public ITreeSettingsDialogVm TreeSettingsDialogVm { get; private set; }

        /// <summary>
        /// The window only relays the dialog's apply event and initialization; it keeps no settings
        /// itself.
        /// </summary>
        public TreeSettingsDialogWindowVm(ITreeSettingsDialogVm treeSettingsDialogVm)
        {
            TreeSettingsDialogVm = treeSettingsDialogVm;
            // The subscription is never removed, so the dialog view model holds a reference to
            // this window view model.
            TreeSettingsDialogVm.OnApply += TreeSettingsDialogVm_OnApply;
        }

        /// <summary>
        /// Обработчик события на применение настроек
        /// </summary>
        private void TreeSettingsDialogVm_OnApply(object sender, System.EventArgs e)
        {
            // The original sender is passed on, so subscribers see the dialog view model, not this
            // window, as the source.
            if (OnApply != null)
                OnApply(sender, e);
        }


        /// <summary>
        /// Инициализация
        /// </summary>
        public void Initialization()
        {
            if (TreeSettingsDialogVm != null)
                TreeSettingsDialogVm.Initialization();
        }
    }
}
