/*
 * Tree view model that pairs a SecurityRolesModule with a TreeController; unlike the parameterless
 * tree models, whoever constructs it decides the flag passed to the base.
 */
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.ConfigSecurity.Tree
{
    public class TreeUserRolesVm : TreeViewControlBaseVm
    {
        public TreeUserRolesVm(bool enableContextMenu)
            : base(enableContextMenu)
        {
        }

        protected override ModuleBase Module
        {
            get { return new SecurityRolesModule(); }
        }

        protected override ITreeController GetController()
        {
            // Created on the first call and cached in _controller; Module builds a fresh
            // SecurityRolesModule only at that moment.
            return _controller ?? (_controller = new TreeController(this, Module));
        }
    }
}
