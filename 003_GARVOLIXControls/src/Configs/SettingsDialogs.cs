using System;
using System.Linq;
using System.Windows;
using GARVOLIX.Controls.Configs.ConfigPerimeters.Dialogs;
using GARVOLIX.Controls.Configs.ConfigSchedules;
using GARVOLIX.Controls.Configs.ConfigSecurity.ModalDialogs;
using GARVOLIX.Controls.FileSystemBrowserDialog;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs.AddingDevices;
using GARVOLIX.ViewModels.FileBrowserDialog.Server;
using GARVOLIX.ViewModels.VmBase;
using GARVOLIX.ViewModels.VmBase.EventArgs;

namespace GARVOLIX.Controls.Configs
{
    /// <summary>
    /// Shows the dialogs the settings screens ask for: their view models raise an event with the
    /// dialog's view model and read its result once the handler returns, so each is shown modal.
    /// The settings view models live for the whole process, so the handlers are attached once.
    /// </summary>
    public static class SettingsDialogs
    {
        private static bool _isAttached;
        private static Window _addingDevicesWindow;

        /// <summary>
        /// Attaches the dialog handlers to the settings view model's screens (once).
        /// </summary>
        public static void Attach(IAppSettingsViewModel appSettingsViewModel)
        {
            var vm = appSettingsViewModel as AppSettingsViewModel;
            if (_isAttached || vm == null)
                return;
            _isAttached = true;

            var autoFind = vm.AddDeviceViewModel.AutoFindDevicesControl;
            autoFind.OnAddingDevicesFinished += (s, e) => ShowAddingDevices(e);
            autoFind.OnClosingAddingDevicesWindow += (s, e) => CloseAddingDevices();
            autoFind.OnFailRemoveDevices += (s, e) =>
                ShowDialog(new FailedRemovingDevicesDialog { DataContext = new FailedRemovingDevicesDialogVm(e.FailedDevices) });
            vm.AddDeviceViewModel.PasswordDevicesControl.OnLoginPasswordAddWindowShow += (s, e) =>
                ShowWindow(new LoginPasswordAddDialog { DataContext = e.WindowVm });

            vm.AccountsViewModel.RolesViewModel.OnRolesAddEditWindowShow += (s, e) =>
                ShowWindow(new RolesAddEditDialog { DataContext = e.WindowVm });
            vm.AccountsViewModel.UsersViewModel.OnUsersAddEditWindowShow += (s, e) =>
                ShowWindow(new UsersAddEditDialog { DataContext = e.WindowVm });

            vm.SchedulesViewModel.SchedulesListControlVm.OnScheduleAddEditWindowShow += (s, e) =>
                ShowWindow(new ScheduleAddEditDialog { DataContext = e.WindowVm });

            var videoArchive = vm.ArchiveSystemVm.VideoArchiveVm;
            videoArchive.OnAddRecordPath += (s, e) =>
            {
                var control = e.WindowVm.AddFolderDialogControlVm;
                control.OnFolderBrowserDialogShow += ShowFolderBrowser;
                try
                {
                    ShowDialog(control, e.WindowVm.Title);
                }
                finally
                {
                    control.OnFolderBrowserDialogShow -= ShowFolderBrowser;
                }
            };
            videoArchive.OnDeleteRecordPath += (s, e) =>
                ShowDialog(e.WindowVm.DeleteFolderDialogControlVm, e.WindowVm.Title);

            vm.ConfigAlarmRuleSettingsVm.AlarmTemplatesVm.OnAlarmTemplateShow += (s, e) =>
            {
                var template = e.WindowVm.AlarmTemplateVm;
                template.OnAlarmTemplateTriggerShow += ShowTriggerWizard;
                try
                {
                    ShowDialog(template, e.WindowVm.Title);
                }
                finally
                {
                    template.OnAlarmTemplateTriggerShow -= ShowTriggerWizard;
                }
            };
        }

        private static void ShowTriggerWizard(object sender, AlarmTemplateTriggerEventArgs e)
        {
            var wizard = e.WindowVm.AlarmTemplateTriggerWizardVm;
            ShowDialog(wizard, wizard.Title);
        }

        private static void ShowFolderBrowser(object sender, FolderBrowserDialogEventArgs e)
        {
            var window = new FolderBrowserDialogWindow(e.WindowVm) { Title = e.WindowVm.Title };
            ShowWindow(window, e.WindowVm.FolderBrowserDialogControlVm as IDialogViewModel);
        }

        private static void ShowAddingDevices(AddingDeviceEventArgs e)
        {
            CloseAddingDevices();
            var content = new AddingDevicesDialog { DataContext = e.AddingDevices.ToList() };
            _addingDevicesWindow = CreateWindow(content, content.Title);
            _addingDevicesWindow.Closed += (s, args) => _addingDevicesWindow = null;
            _addingDevicesWindow.Show();
        }

        private static void CloseAddingDevices()
        {
            if (_addingDevicesWindow != null)
                _addingDevicesWindow.Close();
        }

        /// <summary>
        /// Shows a dialog's content (a view model with its view in SettingsViews, or a dialog
        /// content control) modal, closing when its view model asks to.
        /// </summary>
        private static bool? ShowDialog(object content, string title = null)
        {
            var dialogContent = content as GarvolixWindowDialogContentBase;
            var window = CreateWindow(content, dialogContent != null ? dialogContent.Title : title);
            return ShowWindow(window, content as IDialogViewModel);
        }

        private static Window CreateWindow(object content, string title)
        {
            var window = new GarvolixModalWindow { Title = title, SizeToContent = SizeToContent.WidthAndHeight, Content = content };
            window.Resources.MergedDictionaries.Add(new SettingsViews());
            return window;
        }

        /// <summary>
        /// Shows the window modal over the active window; a dialog view model's close request
        /// closes it with the request's result.
        /// </summary>
        private static bool? ShowWindow(Window window, IDialogViewModel dialogViewModel = null)
        {
            var owner = Application.Current == null ? null
                : Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow;
            if (owner != null && owner != window)
                window.Owner = owner;
            EventHandler<DialogResultCloseEventArgs> close = (s, e) =>
            {
                if (window.IsVisible)
                    window.DialogResult = e.IsOk;
            };
            if (dialogViewModel != null)
                dialogViewModel.CloseWindow += close;
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                if (dialogViewModel != null)
                    dialogViewModel.CloseWindow -= close;
            }
        }
    }
}
