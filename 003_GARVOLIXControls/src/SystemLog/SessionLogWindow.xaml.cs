/*
 * Session log window that trims the grid's column context menu and opens the settings dialog
 * modally. It also turns its own close handler into a CloseEmulated event for subscribers.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using GARVOLIX.Controls.WindowBase;

namespace GARVOLIX.Controls.SystemLog
{
    public partial class SessionLogWindow : GarvolixWindow
    {
        public event EventHandler CloseEmulated;

        protected virtual void OnCloseEmulated(EventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            EventHandler teste = CloseEmulated;
            if (teste != null)
            {
              teste(this, e);
            } 
        }

        public SessionLogWindow()
        {
            InitializeComponent();
        }
        
        private void LogTableView_OnShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Other grid menus are left as they are. The column menu loses its sorting, grouping,
            // column chooser, best-fit and filter editor items.
            if (e.MenuType != GridMenuType.Column)
                return;

            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemSortAscending" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemSortDescending" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemClearSorting" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemGroupColumn" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemGroupBox" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemColumnChooser" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "BestFit" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "BestFitColumns" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "FilterEditor" });
        }

        private void SettingsButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Throws if DataContext is not an ISessionLogVm. ShowDialog blocks until the settings
            // dialog closes.
            var sessionLogSettingsWindow = new SessionLogSettingsWindow {DataContext = ((ISessionLogVm) DataContext).SessionLogSettingVm};
            sessionLogSettingsWindow.ShowDialog();
        }

        private void SessionLogWindow_OnClose(object sender, EventArgs e)
        {
            // Subscribers receive this window as the sender and empty event arguments.
            OnCloseEmulated(EventArgs.Empty);
        }
    }
}
