/*
 * Tree view model that pairs itself with an ActionModule through a TreeController and passes true
 * to the base constructor.
 */
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.ConfigSecurity.Tree
{
    public class TreeRoleActionVm : TreeViewControlBaseVm
    {
        protected override ModuleBase Module
        {
            get { return new ActionModule(); }
        }

        protected override ITreeController GetController()
        {
            // Creates the controller on the first call and reuses it afterwards, so Module is read
            // only at that point.
            return _controller ?? (_controller = new TreeController(this, Module));
        }

        public TreeRoleActionVm()
            : base(true)
        {
        }
    }
}
