/*
 * Hosts the archive viewer inside a WPF control. The constructor resolves an IArchiveViewer from
 * IoCControls and attaches itself to it, and the viewer then fills the layout and time-panel
 * placeholders that this control exposes. Drops, the work interval and close-all requests are all
 * forwarded to that viewer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Helpers;
namespace GARVOLIX.Controls.Player.ArchiveViewer
{
    /// <summary>
    /// Interaction logic for ArchiveViewerControl.xaml
    /// </summary>
    public partial class ArchiveViewerControl:IArchiveViewerControl, IArchiveVideoControl
    {
        private readonly IArchiveViewer _archiveViewer;
        public ArchiveViewerControl()
        {
            // This runs before AttachToControl so that the placeholder elements the viewer fills
            // already exist.
            InitializeComponent();
           
            _archiveViewer = IoCControls.Instance.Get<IArchiveViewer>();
            _archiveViewer.AttachToControl(this);
        }

        public ContentControl LayoutPlaceholderControl
        {
            get { return LayoutPlaceholder; }
        }

        public IControlPanelView ControlPanelView
        {
            get { return ControlPanelViewControl; }
        }

        public ContentControl TimePanelViewControl
        {
            get { return TimePanelPlaceholder; }
        }

        public void DropNodes(IEnumerable<NodeViewData> nodes, int cellNum = -1,bool setLayoutTo1X=false)
        {
            // Each node is turned into a viewer command, while cellNum (default -1) and
            // setLayoutTo1X pass through unchanged.
            _archiveViewer.Drop(nodes.Select(x => x.ToViewerCommand()), cellNum, setLayoutTo1X);
        }

        public void SetOriginDate(DateTime date)
        {
          
            // The work interval spans two days from the given date, for example from noon on one
            // day to noon two days later.
            _archiveViewer.SetWorkInterval(new TimeInterval(date, date.AddDays(2)));
        }

        public void CloseAll()
        {
            _archiveViewer.CloseAll();
        }

        public void Invalidate()
        {
            InvalidateMeasure();
        }
    }
}
