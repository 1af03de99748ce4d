/*
 * Tree view model that pairs a SecurityPerimeterSelectedModule with a TreeController and passes
 * true to the base constructor.
 */
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.ConfigSecurity.Tree
{
    public class TreeUserSelectedChannelsVm : TreeViewControlBaseVm
    { 
        protected override ModuleBase Module
        {
            get { return new SecurityPerimeterSelectedModule(); }
        }

        protected override ITreeController GetController()
        {
            // The controller is created once, on the first call, with a fresh module instance, and
            // cached in _controller for every later call.
            return _controller ?? (_controller = new TreeController(this, Module));
        }

        public TreeUserSelectedChannelsVm()
            : base(true)
        {
        }

    }
}
