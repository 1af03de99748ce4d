/*
 * Builds the WinForms side of the archive viewer. After the base attach, it wraps a
 * LayoutPanelView and a TimePanelView in WindowsFormsHost elements and puts them into the WPF
 * control's layout and time-panel placeholders. Both views are bound to the controllers passed to
 * the constructor.
 */
using System.Windows.Forms.Integration;
using GARVOLIX.Controls.Player.ArchiveViewer.LayoutPanel;
using GARVOLIX.Controls.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Player.ArchiveViewer
{
    public class WinFormsArchiveViewer : BaseArchiveViewer
    {
        public WinFormsArchiveViewer(ILayoutController layoutController,IPlaylistHolder playlistHolder,IControlPanel controlPanel, ITimePanelController timePanelController)
            : base(layoutController, playlistHolder, controlPanel, timePanelController)
        {

        }

        public override void AttachToControl(IArchiveViewerControl archiveViewerControl)
        {
            // This runs first, and the lines after it read ArchiveViewerControl to reach the
            // placeholders.
            base.AttachToControl(archiveViewerControl);
            var layoutContainer = new WindowsFormsHost();
            var layout = new LayoutPanelView(LayoutController);
            layoutContainer.Child = layout;
            ArchiveViewerControl.LayoutPlaceholderControl.Content = layoutContainer;
         
            // The time-panel host is kept in the _timepanelContainer field, while the layout host
            // stays a local variable.
            _timepanelContainer = new WindowsFormsHost();

            var timePanel =new TimePanelView(TimePanelController);

            _timepanelContainer.Child = timePanel;
            ArchiveViewerControl.TimePanelViewControl.Content = _timepanelContainer;
        }
    }
}
