/*
 * Closes the tree settings dialog when its view model raises OnApply, and on every close calls
 * RestorePrevSettings on that model's settings model. The OnApply subscription follows
 * DataContext: the old model is unhooked and the new one hooked.
 */
using System;
using System.Windows;
using GARVOLIX.ViewModels.TreeSettingsDialog;

namespace GARVOLIX.Controls.TreeSettingsDialog
{
    /// <summary>
    /// Окно диалога настроек дерева. Применение настроек закрывает окно; при закрытии
    /// непримененные изменения отбрасываются.
    /// </summary>
    public partial class TreeSettingsDialogWindow : Controls.WindowBase.GarvolixModalWindow
    {
        private ITreeSettingsDialogWindowVm _windowVm;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public TreeSettingsDialogWindow()
        {
            InitializeComponent();
            DataContextChanged += TreeSettingsDialogWindow_DataContextChanged;
        }

        private void TreeSettingsDialogWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The field holds the model hooked last time, so it is unhooked before being replaced;
            // a DataContext of another type leaves the field null.
            if (_windowVm != null)
            {
                _windowVm.OnApply -= WindowVm_OnApply;
            }
            _windowVm = e.NewValue as ITreeSettingsDialogWindowVm;
            if (_windowVm != null)
            {
                _windowVm.OnApply += WindowVm_OnApply;
            }
        }

        private void WindowVm_OnApply(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_windowVm != null)
            {
                _windowVm.OnApply -= WindowVm_OnApply;
                // This runs on every close, including one triggered by OnApply.
                _windowVm.TreeSettingsDialogVm.RestorePrevSettings();
            }
            base.OnClosed(e);
        }
    }
}
