/*
 * Presents perimeters in a tree, and on a double-click sends the channels of the clicked node to
 * the online surveillance view model. The tree's controller is created once, lazily, from a
 * perimeters module.
 */
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.TreeViewControl.ConcreteControllers;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.EventArgs;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.ConcreteViewModels
{
    public class TreePerimeterVm : TreeViewControlBaseVm
    {
        private readonly ISurveillanceOnlineVm _surveillanceVm;

        private ITreeController _controller;

        public TreePerimeterVm(ISurveillanceOnlineVm surveillanceVm)
            : base(true)
        {
            _surveillanceVm = surveillanceVm;
            // Subscribed in the constructor, so every double-click in this tree reaches the
            // handler for the life of the instance.
            MouseDoubleClick += TreeClient_OnMouseDoubleClick;
        }

        private void TreeClient_OnMouseDoubleClick(TreeViewEventArgs e)
        {
            var dragNode = e.Node.NodeData as INodeDropChannels;

            // Nodes whose data does not implement INodeDropChannels are ignored, so a double-click
            // on them does nothing.
            if (dragNode != null)
            {
                _surveillanceVm.AddChannels(dragNode.Channels, -1);
            }
        }

        protected override ModuleBase Module
        {
            get { return new PerimetersModule(); }
        }

        protected override ITreeController GetController()
        {
            // Built on the first call and reused afterwards. Module returns a new PerimetersModule
            // on each read, so only the instance read on that first call reaches the controller.
            return _controller ?? (_controller = new TreePerimeterController(this, Module));
        }
    }
}
