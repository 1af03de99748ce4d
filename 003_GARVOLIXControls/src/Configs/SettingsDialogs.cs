using System;
using System.Linq;
using System.Windows;
using GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView;
using GARVOLIX.Controls.Configs.ConfigPerimeters.Dialogs;
using GARVOLIX.Controls.Configs.ConfigSchedules;
using GARVOLIX.Controls.Configs.ConfigSecurity.ModalDialogs;
using GARVOLIX.Controls.FileSystemBrowserDialog;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.Controls.Windows;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.TwiceTriggers;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs.AddingDevices;
using GARVOLIX.ViewModels.Configs.ConfigSchedules;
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

            // Device settings asked from the live view's device tree: the settings window comes
            // forward (restored when minimized) on the device's settings.
            vm.OnView += (s, e) => WindowInfo.ActivateWindow(OpenedWindowsList.Instance.GetList<SettingsWindow>().FirstOrDefault());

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
            {
                // The edited schedule's own periods: its holiday calendar and the copy of a day.
                var edit = e.WindowVm as ScheduleEditViewModel;
                if (edit != null)
                {
                    edit.SchedulePeriodsControlVm.OnHolidaysDialogShow += (s2, e2) =>
                        ShowDialog(e2.WindowVm.HolidaysDialogControlVm, e2.WindowVm.Title);
                    edit.SchedulePeriodsControlVm.DayIntervalsControlVm.OnCopyDialogShow += (s2, e2) =>
                        ShowDialog(e2.WindowVm.SchedulesCopyControlVm, e2.WindowVm.Title);
                }
                ShowWindow(new ScheduleAddEditDialog { DataContext = e.WindowVm });
            };

            // Group device settings: a template to create or edit, or the settings read from a
            // device, in the template window; the screen's questions and errors in a message box.
            var groupConfig = vm.DeviceConfigViewModel.GroupConfigDevicesVm;
            EventHandler<TemplateWindowOpenEventArgs> showTemplate = (s, e) =>
                ShowWindow(new GroupTemplateWindow { DataContext = e.WindowVm });
            groupConfig.OnCreateTemplate += showTemplate;
            groupConfig.OnShowSettings += showTemplate;
            groupConfig.OnMessageBoxShow += (s, e) =>
                e.DialogResult = MessageBoxTask.RunTask(e.Message, e.Caption, true) == DialogResultForm.Ok;

            // The program interface's window layouts: the editor closes once applied.
            vm.ConfigWindowsVm.ConfigWindowListVm.OnConfigWindowEditShow += (s, e) =>
            {
                var editor = e.WindowVm.ConfigWindowEditVm;
                var window = CreateWindow(editor, editor.Title);
                EventHandler applied = (s2, e2) => window.DialogResult = true;
                e.WindowVm.OnApply += applied;
                try
                {
                    ShowWindow(window);
                }
                finally
                {
                    e.WindowVm.OnApply -= applied;
                }
            };

            // Alarm rules: added and edited through the rule wizard.
            vm.ConfigAlarmRuleSettingsVm.AlarmRulesVm.OnAlarmRuleWizardWindowShow += (s, e) =>
                ShowDialog(e.WindowVm.AlarmRuleWizardVm, e.WindowVm.AlarmRuleWizardVm.Title);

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
                template.OnTwiceWindowShow += ShowTwiceTriggers;
                try
                {
                    ShowDialog(template, e.WindowVm.Title);
                }
                finally
                {
                    template.OnAlarmTemplateTriggerShow -= ShowTriggerWizard;
                    template.OnTwiceWindowShow -= ShowTwiceTriggers;
                }
            };
        }

        private static void ShowTriggerWizard(object sender, AlarmTemplateTriggerEventArgs e)
        {
            var wizard = e.WindowVm.AlarmTemplateTriggerWizardVm;
            ShowDialog(wizard, wizard.Title);
        }

        /// <summary>
        /// Triggers the template already holds: the user picks which of each pair to keep.
        /// </summary>
        private static void ShowTwiceTriggers(object sender, TwiceTriggerWindowShowEventArgs e)
        {
            var control = e.WindowVm.TwiceRecordControlVm;
            ShowDialog(control, control.Title);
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
