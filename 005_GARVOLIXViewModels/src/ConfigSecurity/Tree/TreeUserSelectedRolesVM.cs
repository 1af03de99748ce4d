/*
 * Tree view model that pairs a SecuritySelectedRolesModule with a TreeController, leaving the flag
 * passed to the base to whoever constructs it.
 */
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.ConfigSecurity.Tree
{
    public class TreeUserSelectedRolesVm : TreeViewControlBaseVm
    { 
        public TreeUserSelectedRolesVm(bool enableContextMenu) : base(enableContextMenu)
        {
        }

        protected override ModuleBase Module
        {
            get { return new SecuritySelectedRolesModule(); }
        }

        protected override ITreeController GetController()
        {
            // Created on the first call and cached; a new module instance is built only when the
            // controller is first created.
            return _controller ?? (_controller = new TreeController(this, Module));
        }

    }
}
