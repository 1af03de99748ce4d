using System;
using GARVOLIX.Controls.WindowBase;

namespace GARVOLIXApplication.Views.Archive
{
    /// <summary>
    /// Archive window the operator's main window opens in its own process when its view model asks
    /// for the player window: the player's content (MainWindowControl, the registered archive tabs)
    /// over the player window view model, released when the window closes.
    /// </summary>
    public class ArchiveWindow : GarvolixWindow
    {
        private readonly GARVOLIX.Controls.Player.MainWindowControl.MainWindowControl _content;

        public ArchiveWindow()
        {
            Title = GARVOLIX.Controls.Resources.UiCoreResource.LocalArchiveWindowTitle;
            _content = new GARVOLIX.Controls.Player.MainWindowControl.MainWindowControl();
            Content = _content;
        }

        protected override void OnClosed(EventArgs e)
        {
            _content.Dispose();
            base.OnClosed(e);
        }
    }
}
