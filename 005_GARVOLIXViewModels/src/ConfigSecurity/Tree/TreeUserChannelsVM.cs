/*
 * Tree view model that pairs itself with a SecurityPerimeterModule and uses a
 * SecurityPerimeterController in place of the plain TreeController, passing true to the base
 * constructor.
 */
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.ConfigSecurity.Tree
{
    public class TreeUserChannelsVm : TreeViewControlBaseVm
    {
        protected override ModuleBase Module
        {
            get { return new SecurityPerimeterModule(); }
        }

        protected override ITreeController GetController()
        {
            // Built on the first call and cached in _controller, so later calls return the same
            // controller.
            return _controller ?? (_controller = new SecurityPerimeterController(this, Module));
        }

        public TreeUserChannelsVm()
            : base(true)
        {
        }
    }
}
